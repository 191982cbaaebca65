#pragma warning disable 1591

namespace welrerio.Resources {
    /// <summary>
    ///    Helper class to retrieve string resources.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Build.Tasks.StronglyTypedResourceBuilder", "15.1.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class AppLanguage {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppLanguage() {
        }
        
        /// <summary>
        ///    Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("welrerio.Resources.AppLanguage", typeof(AppLanguage).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///    Overrides the current thread's CurrentUICulture property for all
        ///    resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AanvraagErrorCombinatieNietJuist {
            get {
                return ResourceManager.GetString("AanvraagErrorCombinatieNietJuist", resourceCulture);
            }
        }
        
        internal static string AanvraagErrorMedicijnUitsluiting {
            get {
                return ResourceManager.GetString("AanvraagErrorMedicijnUitsluiting", resourceCulture);
            }
        }
        
        internal static string access_code_removed {
            get {
                return ResourceManager.GetString("access_code_removed", resourceCulture);
            }
        }
        
        internal static string add_a_comment {
            get {
                return ResourceManager.GetString("add_a_comment", resourceCulture);
            }
        }
        
        internal static string add_more_details {
            get {
                return ResourceManager.GetString("add_more_details", resourceCulture);
            }
        }
        
        internal static string address {
            get {
                return ResourceManager.GetString("address", resourceCulture);
            }
        }
        
        internal static string AlertViewAttachMobileNumberFromMenuButtonCancel {
            get {
                return ResourceManager.GetString("AlertViewAttachMobileNumberFromMenuButtonCancel", resourceCulture);
            }
        }
        
        internal static string AlertViewAttachMobileNumberFromMenuButtonOk {
            get {
                return ResourceManager.GetString("AlertViewAttachMobileNumberFromMenuButtonOk", resourceCulture);
            }
        }
        
        internal static string AlertViewAttachMobileNumberFromMenuMessage {
            get {
                return ResourceManager.GetString("AlertViewAttachMobileNumberFromMenuMessage", resourceCulture);
            }
        }
        
        internal static string AlertViewAttachMobileNumberFromMenuTitle {
            get {
                return ResourceManager.GetString("AlertViewAttachMobileNumberFromMenuTitle", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidBirthYearButton {
            get {
                return ResourceManager.GetString("AlertViewInvalidBirthYearButton", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidBirthYearMessage {
            get {
                return ResourceManager.GetString("AlertViewInvalidBirthYearMessage", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidBirthYearTitle {
            get {
                return ResourceManager.GetString("AlertViewInvalidBirthYearTitle", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidBSNButton {
            get {
                return ResourceManager.GetString("AlertViewInvalidBSNButton", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidBSNMessage {
            get {
                return ResourceManager.GetString("AlertViewInvalidBSNMessage", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidBSNTitle {
            get {
                return ResourceManager.GetString("AlertViewInvalidBSNTitle", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidMobileNumberButton {
            get {
                return ResourceManager.GetString("AlertViewInvalidMobileNumberButton", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidMobileNumberMessage {
            get {
                return ResourceManager.GetString("AlertViewInvalidMobileNumberMessage", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidMobileNumberTitle {
            get {
                return ResourceManager.GetString("AlertViewInvalidMobileNumberTitle", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidPrescriptionNumberButton {
            get {
                return ResourceManager.GetString("AlertViewInvalidPrescriptionNumberButton", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidPrescriptionNumberMessage {
            get {
                return ResourceManager.GetString("AlertViewInvalidPrescriptionNumberMessage", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidPrescriptionNumberTitle {
            get {
                return ResourceManager.GetString("AlertViewInvalidPrescriptionNumberTitle", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidVerificationCodeButton {
            get {
                return ResourceManager.GetString("AlertViewInvalidVerificationCodeButton", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidVerificationCodeMessage {
            get {
                return ResourceManager.GetString("AlertViewInvalidVerificationCodeMessage", resourceCulture);
            }
        }
        
        internal static string AlertViewInvalidVerificationCodeTitle {
            get {
                return ResourceManager.GetString("AlertViewInvalidVerificationCodeTitle", resourceCulture);
            }
        }
        
        internal static string AlertViewNumberAttachedOkButton {
            get {
                return ResourceManager.GetString("AlertViewNumberAttachedOkButton", resourceCulture);
            }
        }
        
        internal static string AlertViewNumberAttachedOkMessage {
            get {
                return ResourceManager.GetString("AlertViewNumberAttachedOkMessage", resourceCulture);
            }
        }
        
        internal static string AlertViewNumberAttachedOkTitle {
            get {
                return ResourceManager.GetString("AlertViewNumberAttachedOkTitle", resourceCulture);
            }
        }
        
        internal static string AlertViewNumberDetachedOkButton {
            get {
                return ResourceManager.GetString("AlertViewNumberDetachedOkButton", resourceCulture);
            }
        }
        
        internal static string AlertViewNumberDetachedOkMessage {
            get {
                return ResourceManager.GetString("AlertViewNumberDetachedOkMessage", resourceCulture);
            }
        }
        
        internal static string AlertViewNumberDetachedOkTitle {
            get {
                return ResourceManager.GetString("AlertViewNumberDetachedOkTitle", resourceCulture);
            }
        }
        
        internal static string already_requested {
            get {
                return ResourceManager.GetString("already_requested", resourceCulture);
            }
        }
        
        internal static string appointment_saved_alert {
            get {
                return ResourceManager.GetString("appointment_saved_alert", resourceCulture);
            }
        }
        
        internal static string attach {
            get {
                return ResourceManager.GetString("attach", resourceCulture);
            }
        }
        
        internal static string attach_alert_title {
            get {
                return ResourceManager.GetString("attach_alert_title", resourceCulture);
            }
        }
        
        internal static string attach_mobile_message {
            get {
                return ResourceManager.GetString("attach_mobile_message", resourceCulture);
            }
        }
        
        internal static string available_24_hours {
            get {
                return ResourceManager.GetString("available_24_hours", resourceCulture);
            }
        }
        
        internal static string bsn_alert {
            get {
                return ResourceManager.GetString("bsn_alert", resourceCulture);
            }
        }
        
        internal static string by_name {
            get {
                return ResourceManager.GetString("by_name", resourceCulture);
            }
        }
        
        internal static string cancel {
            get {
                return ResourceManager.GetString("cancel", resourceCulture);
            }
        }
        
        internal static string change_language {
            get {
                return ResourceManager.GetString("change_language", resourceCulture);
            }
        }
        
        internal static string change_pharmacy_code {
            get {
                return ResourceManager.GetString("change_pharmacy_code", resourceCulture);
            }
        }
        
        internal static string Chat {
            get {
                return ResourceManager.GetString("Chat", resourceCulture);
            }
        }
        
        internal static string chat_placeholder {
            get {
                return ResourceManager.GetString("chat_placeholder", resourceCulture);
            }
        }
        
        internal static string chat_with_gp {
            get {
                return ResourceManager.GetString("chat_with_gp", resourceCulture);
            }
        }
        
        internal static string chat_with_pharmacy {
            get {
                return ResourceManager.GetString("chat_with_pharmacy", resourceCulture);
            }
        }
        
        internal static string choose_a_pickup_location {
            get {
                return ResourceManager.GetString("choose_a_pickup_location", resourceCulture);
            }
        }
        
        internal static string citizen_number {
            get {
                return ResourceManager.GetString("citizen_number", resourceCulture);
            }
        }
        
        internal static string code_required {
            get {
                return ResourceManager.GetString("code_required", resourceCulture);
            }
        }
        
        internal static string code_set {
            get {
                return ResourceManager.GetString("code_set", resourceCulture);
            }
        }
        
        internal static string confirm {
            get {
                return ResourceManager.GetString("confirm", resourceCulture);
            }
        }
        
        internal static string confirm_new_code {
            get {
                return ResourceManager.GetString("confirm_new_code", resourceCulture);
            }
        }
        
        internal static string contact_details {
            get {
                return ResourceManager.GetString("contact_details", resourceCulture);
            }
        }
        
        internal static string contact_info {
            get {
                return ResourceManager.GetString("contact_info", resourceCulture);
            }
        }
        
        internal static string credentials_alert {
            get {
                return ResourceManager.GetString("credentials_alert", resourceCulture);
            }
        }
        
        internal static string dashboard {
            get {
                return ResourceManager.GetString("dashboard", resourceCulture);
            }
        }
        
        internal static string day {
            get {
                return ResourceManager.GetString("day", resourceCulture);
            }
        }
        
        internal static string DayFriday {
            get {
                return ResourceManager.GetString("DayFriday", resourceCulture);
            }
        }
        
        internal static string DayMonday {
            get {
                return ResourceManager.GetString("DayMonday", resourceCulture);
            }
        }
        
        internal static string DaySaturday {
            get {
                return ResourceManager.GetString("DaySaturday", resourceCulture);
            }
        }
        
        internal static string DaySunday {
            get {
                return ResourceManager.GetString("DaySunday", resourceCulture);
            }
        }
        
        internal static string DayThursday {
            get {
                return ResourceManager.GetString("DayThursday", resourceCulture);
            }
        }
        
        internal static string DayTuesday {
            get {
                return ResourceManager.GetString("DayTuesday", resourceCulture);
            }
        }
        
        internal static string DayWednesday {
            get {
                return ResourceManager.GetString("DayWednesday", resourceCulture);
            }
        }
        
        internal static string detach_phone {
            get {
                return ResourceManager.GetString("detach_phone", resourceCulture);
            }
        }
        
        internal static string done {
            get {
                return ResourceManager.GetString("done", resourceCulture);
            }
        }
        
        internal static string dosage {
            get {
                return ResourceManager.GetString("dosage", resourceCulture);
            }
        }
        
        internal static string download_chat_history {
            get {
                return ResourceManager.GetString("download_chat_history", resourceCulture);
            }
        }
        
        internal static string edit_privacy_code {
            get {
                return ResourceManager.GetString("edit_privacy_code", resourceCulture);
            }
        }
        
        internal static string email {
            get {
                return ResourceManager.GetString("email", resourceCulture);
            }
        }
        
        internal static string empty_text {
            get {
                return ResourceManager.GetString("empty_text", resourceCulture);
            }
        }
        
        internal static string enter_new_code {
            get {
                return ResourceManager.GetString("enter_new_code", resourceCulture);
            }
        }
        
        internal static string enter_privacy_code {
            get {
                return ResourceManager.GetString("enter_privacy_code", resourceCulture);
            }
        }
        
        internal static string enter_valid_pin {
            get {
                return ResourceManager.GetString("enter_valid_pin", resourceCulture);
            }
        }
        
        internal static string enter_verification_pin {
            get {
                return ResourceManager.GetString("enter_verification_pin", resourceCulture);
            }
        }
        
        internal static string enter_your_pin {
            get {
                return ResourceManager.GetString("enter_your_pin", resourceCulture);
            }
        }
        
        internal static string for_example {
            get {
                return ResourceManager.GetString("for_example", resourceCulture);
            }
        }
        
        internal static string for_example_phone {
            get {
                return ResourceManager.GetString("for_example_phone", resourceCulture);
            }
        }
        
        internal static string GestopteMedicatie {
            get {
                return ResourceManager.GetString("GestopteMedicatie", resourceCulture);
            }
        }
        
        internal static string has_been_requested {
            get {
                return ResourceManager.GetString("has_been_requested", resourceCulture);
            }
        }
        
        internal static string HerhaalregelBestaatNiet {
            get {
                return ResourceManager.GetString("HerhaalregelBestaatNiet", resourceCulture);
            }
        }
        
        internal static string home {
            get {
                return ResourceManager.GetString("home", resourceCulture);
            }
        }
        
        internal static string invalid_pharmacy_code {
            get {
                return ResourceManager.GetString("invalid_pharmacy_code", resourceCulture);
            }
        }
        
        internal static string invalid_redial_number {
            get {
                return ResourceManager.GetString("invalid_redial_number", resourceCulture);
            }
        }
        
        internal static string invalid_redial_number_message {
            get {
                return ResourceManager.GetString("invalid_redial_number_message", resourceCulture);
            }
        }
        
        internal static string log_out {
            get {
                return ResourceManager.GetString("log_out", resourceCulture);
            }
        }
        
        internal static string login_once_message {
            get {
                return ResourceManager.GetString("login_once_message", resourceCulture);
            }
        }
        
        internal static string make_an_appointment {
            get {
                return ResourceManager.GetString("make_an_appointment", resourceCulture);
            }
        }
        
        internal static string medication_information {
            get {
                return ResourceManager.GetString("medication_information", resourceCulture);
            }
        }
        
        internal static string mobile_number {
            get {
                return ResourceManager.GetString("mobile_number", resourceCulture);
            }
        }
        
        internal static string mobile_number_verified {
            get {
                return ResourceManager.GetString("mobile_number_verified", resourceCulture);
            }
        }
        
        internal static string mobile_success {
            get {
                return ResourceManager.GetString("mobile_success", resourceCulture);
            }
        }
        
        internal static string no_internet_alert {
            get {
                return ResourceManager.GetString("no_internet_alert", resourceCulture);
            }
        }
        
        internal static string Notification {
            get {
                return ResourceManager.GetString("Notification", resourceCulture);
            }
        }
        
        internal static string Notifications {
            get {
                return ResourceManager.GetString("Notifications", resourceCulture);
            }
        }
        
        internal static string okay {
            get {
                return ResourceManager.GetString("okay", resourceCulture);
            }
        }
        
        internal static string opening_hours {
            get {
                return ResourceManager.GetString("opening_hours", resourceCulture);
            }
        }
        
        internal static string overview {
            get {
                return ResourceManager.GetString("overview", resourceCulture);
            }
        }
        
        internal static string patient_not_allowed_error {
            get {
                return ResourceManager.GetString("patient_not_allowed_error", resourceCulture);
            }
        }
        
        internal static string pharmacy_code_alert {
            get {
                return ResourceManager.GetString("pharmacy_code_alert", resourceCulture);
            }
        }
        
        internal static string pharmacy_code_input_placeholder {
            get {
                return ResourceManager.GetString("pharmacy_code_input_placeholder", resourceCulture);
            }
        }
        
        internal static string pharmacy_inactive_alert {
            get {
                return ResourceManager.GetString("pharmacy_inactive_alert", resourceCulture);
            }
        }
        
        internal static string phone_already_attached {
            get {
                return ResourceManager.GetString("phone_already_attached", resourceCulture);
            }
        }
        
        internal static string PincodeConfirmCodeHeader {
            get {
                return ResourceManager.GetString("PincodeConfirmCodeHeader", resourceCulture);
            }
        }
        
        internal static string PincodeEnterCodeHeader {
            get {
                return ResourceManager.GetString("PincodeEnterCodeHeader", resourceCulture);
            }
        }
        
        internal static string PincodeNewCodeHeader {
            get {
                return ResourceManager.GetString("PincodeNewCodeHeader", resourceCulture);
            }
        }
        
        internal static string place_a_new_order {
            get {
                return ResourceManager.GetString("place_a_new_order", resourceCulture);
            }
        }
        
        internal static string place_order {
            get {
                return ResourceManager.GetString("place_order", resourceCulture);
            }
        }
        
        internal static string placeholder_gp {
            get {
                return ResourceManager.GetString("placeholder_gp", resourceCulture);
            }
        }
        
        internal static string placeholder_pharmacy_name {
            get {
                return ResourceManager.GetString("placeholder_pharmacy_name", resourceCulture);
            }
        }
        
        internal static string please_enter_bsn {
            get {
                return ResourceManager.GetString("please_enter_bsn", resourceCulture);
            }
        }
        
        internal static string please_enter_code {
            get {
                return ResourceManager.GetString("please_enter_code", resourceCulture);
            }
        }
        
        internal static string please_enter_repeat_number {
            get {
                return ResourceManager.GetString("please_enter_repeat_number", resourceCulture);
            }
        }
        
        internal static string please_enter_your_details {
            get {
                return ResourceManager.GetString("please_enter_your_details", resourceCulture);
            }
        }
        
        internal static string please_select_your_slot {
            get {
                return ResourceManager.GetString("please_select_your_slot", resourceCulture);
            }
        }
        
        internal static string previous_code {
            get {
                return ResourceManager.GetString("previous_code", resourceCulture);
            }
        }
        
        internal static string privacy {
            get {
                return ResourceManager.GetString("privacy", resourceCulture);
            }
        }
        
        internal static string quantity {
            get {
                return ResourceManager.GetString("quantity", resourceCulture);
            }
        }
        
        internal static string redial_number {
            get {
                return ResourceManager.GetString("redial_number", resourceCulture);
            }
        }
        
        internal static string reenter_your_pin {
            get {
                return ResourceManager.GetString("reenter_your_pin", resourceCulture);
            }
        }
        
        internal static string register_appointment {
            get {
                return ResourceManager.GetString("register_appointment", resourceCulture);
            }
        }
        
        internal static string remove_privacy_code {
            get {
                return ResourceManager.GetString("remove_privacy_code", resourceCulture);
            }
        }
        
        internal static string repeat_number {
            get {
                return ResourceManager.GetString("repeat_number", resourceCulture);
            }
        }
        
        internal static string repeat_number_alert {
            get {
                return ResourceManager.GetString("repeat_number_alert", resourceCulture);
            }
        }
        
        internal static string repeat_prescription {
            get {
                return ResourceManager.GetString("repeat_prescription", resourceCulture);
            }
        }
        
        internal static string request_medication {
            get {
                return ResourceManager.GetString("request_medication", resourceCulture);
            }
        }
        
        internal static string request_not_allowed {
            get {
                return ResourceManager.GetString("request_not_allowed", resourceCulture);
            }
        }
        
        internal static string resume_medication {
            get {
                return ResourceManager.GetString("resume_medication", resourceCulture);
            }
        }
        
        internal static string route {
            get {
                return ResourceManager.GetString("route", resourceCulture);
            }
        }
        
        internal static string select_all_drugs {
            get {
                return ResourceManager.GetString("select_all_drugs", resourceCulture);
            }
        }
        
        internal static string select_practitioner {
            get {
                return ResourceManager.GetString("select_practitioner", resourceCulture);
            }
        }
        
        internal static string selected_medicine_alert {
            get {
                return ResourceManager.GetString("selected_medicine_alert", resourceCulture);
            }
        }
        
        internal static string set_a_privacy_code {
            get {
                return ResourceManager.GetString("set_a_privacy_code", resourceCulture);
            }
        }
        
        internal static string settings {
            get {
                return ResourceManager.GetString("settings", resourceCulture);
            }
        }
        
        internal static string setup_privacy_code {
            get {
                return ResourceManager.GetString("setup_privacy_code", resourceCulture);
            }
        }
        
        internal static string several_medication {
            get {
                return ResourceManager.GetString("several_medication", resourceCulture);
            }
        }
        
        internal static string sign_in_button {
            get {
                return ResourceManager.GetString("sign_in_button", resourceCulture);
            }
        }
        
        internal static string signout {
            get {
                return ResourceManager.GetString("signout", resourceCulture);
            }
        }
        
        internal static string single_medication {
            get {
                return ResourceManager.GetString("single_medication", resourceCulture);
            }
        }
        
        internal static string something_went_wrong {
            get {
                return ResourceManager.GetString("something_went_wrong", resourceCulture);
            }
        }
        
        internal static string status {
            get {
                return ResourceManager.GetString("status", resourceCulture);
            }
        }
        
        internal static string StatusAvailable {
            get {
                return ResourceManager.GetString("StatusAvailable", resourceCulture);
            }
        }
        
        internal static string StatusAvailableProActive {
            get {
                return ResourceManager.GetString("StatusAvailableProActive", resourceCulture);
            }
        }
        
        internal static string StatusExpired {
            get {
                return ResourceManager.GetString("StatusExpired", resourceCulture);
            }
        }
        
        internal static string StatusNone {
            get {
                return ResourceManager.GetString("StatusNone", resourceCulture);
            }
        }
        
        internal static string statusOrder {
            get {
                return ResourceManager.GetString("statusOrder", resourceCulture);
            }
        }
        
        internal static string StatusRequested {
            get {
                return ResourceManager.GetString("StatusRequested", resourceCulture);
            }
        }
        
        internal static string StatusRequestedProActive {
            get {
                return ResourceManager.GetString("StatusRequestedProActive", resourceCulture);
            }
        }
        
        internal static string StatusRequestFailed {
            get {
                return ResourceManager.GetString("StatusRequestFailed", resourceCulture);
            }
        }
        
        internal static string StatusRuledOut {
            get {
                return ResourceManager.GetString("StatusRuledOut", resourceCulture);
            }
        }
        
        internal static string StatusStopped {
            get {
                return ResourceManager.GetString("StatusStopped", resourceCulture);
            }
        }
        
        internal static string stop_medication {
            get {
                return ResourceManager.GetString("stop_medication", resourceCulture);
            }
        }
        
        internal static string stopped {
            get {
                return ResourceManager.GetString("stopped", resourceCulture);
            }
        }
        
        internal static string suggestion {
            get {
                return ResourceManager.GetString("suggestion", resourceCulture);
            }
        }
        
        internal static string telephone {
            get {
                return ResourceManager.GetString("telephone", resourceCulture);
            }
        }
        
        internal static string thank_you_for_your_order {
            get {
                return ResourceManager.GetString("thank_you_for_your_order", resourceCulture);
            }
        }
        
        internal static string time_slot {
            get {
                return ResourceManager.GetString("time_slot", resourceCulture);
            }
        }
        
        internal static string to_check {
            get {
                return ResourceManager.GetString("to_check", resourceCulture);
            }
        }
        
        internal static string to_deliver {
            get {
                return ResourceManager.GetString("to_deliver", resourceCulture);
            }
        }
        
        internal static string unexpected_error {
            get {
                return ResourceManager.GetString("unexpected_error", resourceCulture);
            }
        }
        
        internal static string unit {
            get {
                return ResourceManager.GetString("unit", resourceCulture);
            }
        }
        
        internal static string VCContactInfoAddress {
            get {
                return ResourceManager.GetString("VCContactInfoAddress", resourceCulture);
            }
        }
        
        internal static string VCContactInfoEmail {
            get {
                return ResourceManager.GetString("VCContactInfoEmail", resourceCulture);
            }
        }
        
        internal static string VCContactInfoOpeningHours {
            get {
                return ResourceManager.GetString("VCContactInfoOpeningHours", resourceCulture);
            }
        }
        
        internal static string VCContactInfoTelephone {
            get {
                return ResourceManager.GetString("VCContactInfoTelephone", resourceCulture);
            }
        }
        
        internal static string VCContactInfoTitle {
            get {
                return ResourceManager.GetString("VCContactInfoTitle", resourceCulture);
            }
        }
        
        internal static string VCMenuMenuChat {
            get {
                return ResourceManager.GetString("VCMenuMenuChat", resourceCulture);
            }
        }
        
        internal static string VCMenuMenuContactPharmacy {
            get {
                return ResourceManager.GetString("VCMenuMenuContactPharmacy", resourceCulture);
            }
        }
        
        internal static string VCMenuMenuMakeAppointment {
            get {
                return ResourceManager.GetString("VCMenuMenuMakeAppointment", resourceCulture);
            }
        }
        
        internal static string VCMenuMenuMyData {
            get {
                return ResourceManager.GetString("VCMenuMenuMyData", resourceCulture);
            }
        }
        
        internal static string VCMenuMenuNotifications {
            get {
                return ResourceManager.GetString("VCMenuMenuNotifications", resourceCulture);
            }
        }
        
        internal static string VCMenuMenuRepeatPrescription {
            get {
                return ResourceManager.GetString("VCMenuMenuRepeatPrescription", resourceCulture);
            }
        }
        
        internal static string VCMenuMenuSettings {
            get {
                return ResourceManager.GetString("VCMenuMenuSettings", resourceCulture);
            }
        }
        
        internal static string VCMobileDetach {
            get {
                return ResourceManager.GetString("VCMobileDetach", resourceCulture);
            }
        }
        
        internal static string VCMobileHeader {
            get {
                return ResourceManager.GetString("VCMobileHeader", resourceCulture);
            }
        }
        
        internal static string VCMobileHeaderRegistered {
            get {
                return ResourceManager.GetString("VCMobileHeaderRegistered", resourceCulture);
            }
        }
        
        internal static string VCMobileHeaderVerify {
            get {
                return ResourceManager.GetString("VCMobileHeaderVerify", resourceCulture);
            }
        }
        
        internal static string VCMobilePlaceholder {
            get {
                return ResourceManager.GetString("VCMobilePlaceholder", resourceCulture);
            }
        }
        
        internal static string VCMobileSubHeader {
            get {
                return ResourceManager.GetString("VCMobileSubHeader", resourceCulture);
            }
        }
        
        internal static string VCMobileSubHeaderVerify {
            get {
                return ResourceManager.GetString("VCMobileSubHeaderVerify", resourceCulture);
            }
        }
        
        internal static string VCMobileTitle {
            get {
                return ResourceManager.GetString("VCMobileTitle", resourceCulture);
            }
        }
        
        internal static string VCMobileVerify {
            get {
                return ResourceManager.GetString("VCMobileVerify", resourceCulture);
            }
        }
        
        internal static string VCMobileVerifyPlaceholder {
            get {
                return ResourceManager.GetString("VCMobileVerifyPlaceholder", resourceCulture);
            }
        }
        
        internal static string VCPharmacyCodeHeader {
            get {
                return ResourceManager.GetString("VCPharmacyCodeHeader", resourceCulture);
            }
        }
        
        internal static string VCPharmacyCodeInfoMessageButton {
            get {
                return ResourceManager.GetString("VCPharmacyCodeInfoMessageButton", resourceCulture);
            }
        }
        
        internal static string VCPharmacyCodeInfoMessageMessage {
            get {
                return ResourceManager.GetString("VCPharmacyCodeInfoMessageMessage", resourceCulture);
            }
        }
        
        internal static string VCPharmacyCodeInfoMessageTitle {
            get {
                return ResourceManager.GetString("VCPharmacyCodeInfoMessageTitle", resourceCulture);
            }
        }
        
        internal static string VCPharmacyCodePlaceholder {
            get {
                return ResourceManager.GetString("VCPharmacyCodePlaceholder", resourceCulture);
            }
        }
        
        internal static string VCPharmacyCodeSignIn {
            get {
                return ResourceManager.GetString("VCPharmacyCodeSignIn", resourceCulture);
            }
        }
        
        internal static string VCPharmacyCodeSubHeader {
            get {
                return ResourceManager.GetString("VCPharmacyCodeSubHeader", resourceCulture);
            }
        }
        
        internal static string VCPharmacyCodeTitle {
            get {
                return ResourceManager.GetString("VCPharmacyCodeTitle", resourceCulture);
            }
        }
        
        internal static string VCRequestStartAanvragenMultiple {
            get {
                return ResourceManager.GetString("VCRequestStartAanvragenMultiple", resourceCulture);
            }
        }
        
        internal static string VCRequestStartAanvragenMultipleHeader {
            get {
                return ResourceManager.GetString("VCRequestStartAanvragenMultipleHeader", resourceCulture);
            }
        }
        
        internal static string VCRequestStartAanvragenSingle {
            get {
                return ResourceManager.GetString("VCRequestStartAanvragenSingle", resourceCulture);
            }
        }
        
        internal static string VCRequestStartAanvragenSingleHeader {
            get {
                return ResourceManager.GetString("VCRequestStartAanvragenSingleHeader", resourceCulture);
            }
        }
        
        internal static string VCRequestStartBSNInfoMessageButton {
            get {
                return ResourceManager.GetString("VCRequestStartBSNInfoMessageButton", resourceCulture);
            }
        }
        
        internal static string VCRequestStartBSNInfoMessageMessage {
            get {
                return ResourceManager.GetString("VCRequestStartBSNInfoMessageMessage", resourceCulture);
            }
        }
        
        internal static string VCRequestStartBSNInfoMessageTitle {
            get {
                return ResourceManager.GetString("VCRequestStartBSNInfoMessageTitle", resourceCulture);
            }
        }
        
        internal static string VCRequestStartBSNPlaceholder {
            get {
                return ResourceManager.GetString("VCRequestStartBSNPlaceholder", resourceCulture);
            }
        }
        
        internal static string VCRequestStartGeboortejaarPlaceholder {
            get {
                return ResourceManager.GetString("VCRequestStartGeboortejaarPlaceholder", resourceCulture);
            }
        }
        
        internal static string VCRequestStartHeader {
            get {
                return ResourceManager.GetString("VCRequestStartHeader", resourceCulture);
            }
        }
        
        internal static string VCRequestStartHerhaalnummerInfoMessageButton {
            get {
                return ResourceManager.GetString("VCRequestStartHerhaalnummerInfoMessageButton", resourceCulture);
            }
        }
        
        internal static string VCRequestStartHerhaalnummerInfoMessageMessage {
            get {
                return ResourceManager.GetString("VCRequestStartHerhaalnummerInfoMessageMessage", resourceCulture);
            }
        }
        
        internal static string VCRequestStartHerhaalnummerInfoMessageTitle {
            get {
                return ResourceManager.GetString("VCRequestStartHerhaalnummerInfoMessageTitle", resourceCulture);
            }
        }
        
        internal static string VCRequestStartHerhaalnummerPlaceholder {
            get {
                return ResourceManager.GetString("VCRequestStartHerhaalnummerPlaceholder", resourceCulture);
            }
        }
        
        internal static string VCRequestStartPatientnummerPlaceholder {
            get {
                return ResourceManager.GetString("VCRequestStartPatientnummerPlaceholder", resourceCulture);
            }
        }
        
        internal static string VCRequestStartTitle {
            get {
                return ResourceManager.GetString("VCRequestStartTitle", resourceCulture);
            }
        }
        
        internal static string VCRequestStartTutorial {
            get {
                return ResourceManager.GetString("VCRequestStartTutorial", resourceCulture);
            }
        }
        
        internal static string VCSecurityMenuDeleteAccessCode {
            get {
                return ResourceManager.GetString("VCSecurityMenuDeleteAccessCode", resourceCulture);
            }
        }
        
        internal static string VCSecurityMenuEditAccessCode {
            get {
                return ResourceManager.GetString("VCSecurityMenuEditAccessCode", resourceCulture);
            }
        }
        
        internal static string VCSecurityMenuSetupAccessCode {
            get {
                return ResourceManager.GetString("VCSecurityMenuSetupAccessCode", resourceCulture);
            }
        }
        
        internal static string VCSecurityPincodeAlertNoMatchButton {
            get {
                return ResourceManager.GetString("VCSecurityPincodeAlertNoMatchButton", resourceCulture);
            }
        }
        
        internal static string VCSecurityPincodeAlertNoMatchMessage {
            get {
                return ResourceManager.GetString("VCSecurityPincodeAlertNoMatchMessage", resourceCulture);
            }
        }
        
        internal static string VCSecurityPincodeAlertNoMatchTitle {
            get {
                return ResourceManager.GetString("VCSecurityPincodeAlertNoMatchTitle", resourceCulture);
            }
        }
        
        internal static string VCSecurityPincodeAlertRemovedButton {
            get {
                return ResourceManager.GetString("VCSecurityPincodeAlertRemovedButton", resourceCulture);
            }
        }
        
        internal static string VCSecurityPincodeAlertRemovedMessage {
            get {
                return ResourceManager.GetString("VCSecurityPincodeAlertRemovedMessage", resourceCulture);
            }
        }
        
        internal static string VCSecurityPincodeAlertRemovedTitle {
            get {
                return ResourceManager.GetString("VCSecurityPincodeAlertRemovedTitle", resourceCulture);
            }
        }
        
        internal static string VCSecurityPincodeAlertSuccessButton {
            get {
                return ResourceManager.GetString("VCSecurityPincodeAlertSuccessButton", resourceCulture);
            }
        }
        
        internal static string VCSecurityPincodeAlertSuccessMessage {
            get {
                return ResourceManager.GetString("VCSecurityPincodeAlertSuccessMessage", resourceCulture);
            }
        }
        
        internal static string VCSecurityPincodeAlertSuccessTitle {
            get {
                return ResourceManager.GetString("VCSecurityPincodeAlertSuccessTitle", resourceCulture);
            }
        }
        
        internal static string VCSettingsMenuChangeLanguage {
            get {
                return ResourceManager.GetString("VCSettingsMenuChangeLanguage", resourceCulture);
            }
        }
        
        internal static string VCSettingsMenuChangePharmacyCode {
            get {
                return ResourceManager.GetString("VCSettingsMenuChangePharmacyCode", resourceCulture);
            }
        }
        
        internal static string VCSettingsMenuMobile {
            get {
                return ResourceManager.GetString("VCSettingsMenuMobile", resourceCulture);
            }
        }
        
        internal static string VCSettingsMenuPincode {
            get {
                return ResourceManager.GetString("VCSettingsMenuPincode", resourceCulture);
            }
        }
        
        internal static string VCSettingsTitle {
            get {
                return ResourceManager.GetString("VCSettingsTitle", resourceCulture);
            }
        }
        
        internal static string verify {
            get {
                return ResourceManager.GetString("verify", resourceCulture);
            }
        }
        
        internal static string version {
            get {
                return ResourceManager.GetString("version", resourceCulture);
            }
        }
        
        internal static string view_package_insert {
            get {
                return ResourceManager.GetString("view_package_insert", resourceCulture);
            }
        }
        
        internal static string website {
            get {
                return ResourceManager.GetString("website", resourceCulture);
            }
        }
        
        internal static string welcome_to_welrerio {
            get {
                return ResourceManager.GetString("welcome_to_welrerio", resourceCulture);
            }
        }
        
        internal static string what_is_pharmacy_code {
            get {
                return ResourceManager.GetString("what_is_pharmacy_code", resourceCulture);
            }
        }
        
        internal static string what_is_your_mobile_number {
            get {
                return ResourceManager.GetString("what_is_your_mobile_number", resourceCulture);
            }
        }
        
        internal static string where_can_I_pickup_the_order {
            get {
                return ResourceManager.GetString("where_can_I_pickup_the_order", resourceCulture);
            }
        }
        
        internal static string year_of_birth {
            get {
                return ResourceManager.GetString("year_of_birth", resourceCulture);
            }
        }
        
        internal static string your_access_code {
            get {
                return ResourceManager.GetString("your_access_code", resourceCulture);
            }
        }
        
        internal static string your_order {
            get {
                return ResourceManager.GetString("your_order", resourceCulture);
            }
        }
        
        internal static string your_prescription {
            get {
                return ResourceManager.GetString("your_prescription", resourceCulture);
            }
        }
    }
}
