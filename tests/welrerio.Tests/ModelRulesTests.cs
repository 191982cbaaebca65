/*
 * Checks three model rules without the UI: MedicineLineModel selection and status text,
 * Pharmacy.IsModuleEnabled on a nullable flags value, and Message.GetReminderId.
 */
using System;
using welrerio.APIServices.Models;
using welrerio.model;
using Xunit;

namespace welrerio.Tests
{
    public class ModelRulesTests
    {
        [Fact]
        public void OnlyAnAvailableLineIsSelected()
        {
            // The line is built with selection requested and starts Available. Changing Status
            // afterwards deselects it, so selection follows the status and not only the
            // constructor flag.
            var line = new MedicineLineModel(new MedicineRequestLine { MedicineName = "Paracetamol", Status = MedicineRequestLineStatus.Available }, true);
            Assert.True(line.IsSelected);
            line.Status = MedicineRequestLineStatus.Stopped;
            Assert.False(line.IsSelected);
            Assert.Equal(welrerio.Resources.AppLanguage.StatusStopped, line.StatusString);
            line.Status = MedicineRequestLineStatus.Requested;
            Assert.Equal(welrerio.Resources.AppLanguage.StatusRequested, line.StatusString);
            Assert.False(string.IsNullOrEmpty(line.StatusString));
        }

        [Fact]
        public void ModulesAreBitFlags()
        {
            Assert.False(Pharmacy.IsModuleEnabled(null, ApplicatieModule.Reminders));
            // 0x0024 is 0x20 | 0x04. Reminders is expected to be one of those bits and CM neither
            // of them, while null enables nothing.
            Assert.True(Pharmacy.IsModuleEnabled((ApplicatieModule)0x0024, ApplicatieModule.Reminders));
            Assert.False(Pharmacy.IsModuleEnabled((ApplicatieModule)0x0024, ApplicatieModule.CM));
        }

        [Fact]
        public void ReminderIdComesFromTheSecondFieldOfReminders()
        {
            // A message whose first field is not "Reminder" gives -1, even when its second field
            // is numeric.
            Assert.Equal(-1, new Message { GenericField1 = "info", GenericField2 = "7" }.GetReminderId());
            Assert.Equal(7, new Message { GenericField1 = "Reminder", GenericField2 = "7" }.GetReminderId());
        }
    }
}
