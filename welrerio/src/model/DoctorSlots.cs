/*
 * Slot data for appointments: GetSlotsModel holds doctors, each doctor has days, and each day has
 * time slots. The patient fields sit alongside, and the names map directly to JSON keys.
 */
using System.Collections.Generic;
namespace welrerio.model
{
    public class DoctorsSlots
    {
      public string Name;
      public List<Days> days;
    }
    public class Days
    { 
        public string day;
        public List<Slots> slots;
    }
    public class Slots
    { 
        public string id;
        public string time;
        public string duration;
    }
    public class GetSlotsModel{
       public List<DoctorsSlots> DoctorsSlots;
       public string PatientEmail;
       public long PatientNumber; 
       public string PatientName; 
       public string AGBCode; 
    }
}
