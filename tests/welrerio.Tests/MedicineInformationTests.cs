/*
 * Drives the app through the several-lines login on the repeat prescription form to
 * SelectPharmacy, opens a medicine line's MedicineInformation page by tapping its row, and checks
 * what that page shows and does. LogIn must run before Open, because Open waits for SelectPharmacy
 * to list the line's row. StopOrResume taps the page's one button and waits until the list shows
 * the line's new status. The first test carries state across its steps: the stopped SIMVASTATINE
 * line is resumed and then stopped again, and the comment saved on METFORMINE is read back after
 * reopening. The second test points the video lookup at a missing endpoint and restores the
 * address in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using welrerio.APIServices;
using welrerio.model;
using welrerio.Resources;
using welrerio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static welrerio.Tests.AppDriver;
using static welrerio.Tests.RepeatPrescriptionTests;

namespace welrerio.Tests
{
    /// <summary>A line's MedicineInformation, opened from SelectPharmacy: details, stop/resume, comment, video.</summary>
    public class MedicineInformationTests
    {
        /// <summary>
        /// Opens the form, logs in with birth year, repeat number and BSN, and waits until the
        /// dossier has put SIMVASTATINE in the list, so the rows that Open looks for exist.
        /// </summary>
        static void LogIn()
        {
            OpenForm();
            RequestSeveral("1975", "700001", "123456782");
            WaitFor(() => CurrentPage is SelectPharmacy && Texts().Contains("SIMVASTATINE 40MG TABLET"));
        }

        /// <summary>Taps the arrow of the line's row.</summary>
        internal static void Open(string medicine)
        {
            // The list fills asynchronously, so this waits first. A row is matched by the
            // MedicineLineModel bound as its first gesture recognizer's CommandParameter, not by
            // label text, so the same name shown elsewhere on the page does not count.
            WaitFor(() => CurrentPage is SelectPharmacy && All<StackLayout>().Any(s => (s.GestureRecognizers.FirstOrDefault() as TapGestureRecognizer)?.CommandParameter is MedicineLineModel m && m.MedicineName == medicine));
            // The lookup reads the live view tree, so it runs inside HeadlessHost.Invoke. First
            // depends on the wait above having found a matching row.
            Tap(HeadlessHost.Invoke(() => All<StackLayout>().First(s => (s.GestureRecognizers.FirstOrDefault() as TapGestureRecognizer)?.CommandParameter is MedicineLineModel m && m.MedicineName == medicine)));
            // No wait follows the tap: the test expects MedicineInformation to be the current page
            // at once.
            Assert.IsType<MedicineInformation>(CurrentPage);
        }

        /// <summary>
        /// One button both stops and resumes. Its text names the action for the line's current
        /// status, and after the tap the app returns to SelectPharmacy, where the new status text
        /// must appear.
        /// </summary>
        static void StopOrResume(string expectedButton, string expectedStatus)
        {
            Assert.Equal(expectedButton, Find<Button>("StopMedicationButton").Text);
            Tap(Find<Button>("StopMedicationButton"));
            WaitFor(() => CurrentPage is SelectPharmacy && Texts().Contains(expectedStatus));
        }

        [Fact]
        public void ALineShowsItsDetailsStopsAndResumesKeepsACommentAndPlaysItsVideo()
        {
            LogIn();
            // Removes the preference keyed by this medicine's name before its comment is written,
            // so the comment read back later comes from this run.
            Preferences.Remove("METFORMINE 500MG TABLET");
            Open("SIMVASTATINE 40MG TABLET");
            // The five labels are read by name in this order. SIMVASTATINE starts Stopped, which
            // is why the button first offers to resume.
            Assert.Equal(new[] { "700004", "90", "stuk", "1 maal daags 1 tablet voor de nacht", "Stopped" },
                new[] { "RepeatNumberLabel", "QuantityLabel", "UnitLabel", "DosageLabel", "StatusLabel" }.Select(n => Find<Label>(n).Text));
            StopOrResume(AppLanguage.resume_medication, AppLanguage.StatusAvailable);
            Open("SIMVASTATINE 40MG TABLET");
            Assert.Equal("Available", Find<Label>("StatusLabel").Text);
            // Stopping again returns the line to its starting state, so later tests and reruns see
            // it Stopped.
            StopOrResume(AppLanguage.stop_medication, AppLanguage.StatusStopped);

            Open("METFORMINE 500MG TABLET");
            Tap(AppLanguage.add_a_comment);
            Type(Find<Editor>("Comment"), "Na het eten");
            // "Na het eten" is 11 characters including spaces, so the counter reads 11 against a
            // 255 limit. It counts characters, not the 3 words.
            Assert.Equal("11/255", Find<Label>("WordCount").Text);
            Tap("Save");
            // Taps the glyph-labelled control that leaves the page, so the comment shown after
            // reopening has to come from storage and not from the open editor.
            Tap("\uf060");
            Open("METFORMINE 500MG TABLET");
            Assert.Equal("Na het eten", Find<Editor>("Comment").Text);
            Tap("\uf060");
            Open("OMEPRAZOL 20MG CAPSULE MSR");

            Tap(AppLanguage.view_package_insert);
            WaitFor(() => CurrentPage is VideoWebView);
            // OMEPRAZOL has a video, so the tap opens VideoWebView with the service's address as a
            // UrlWebViewSource.
            Assert.Equal("https://videos.kijksluiter.example/nl/omeprazol-capsule.mp4", ((UrlWebViewSource)Find<WebView>("VideoView").Source).Url);
        }

        [Fact]
        public void TheVideoAlertsWhenTheServiceHasNoVideoForTheLineOrFails()
        {
            LogIn();
            Open("SIMVASTATINE 40MG TABLET");
            Tap(AppLanguage.view_package_insert);
            // The video lookup is asynchronous, so the test waits for the alert. SIMVASTATINE has
            // no video, and the message names its product code.
            WaitFor(() => Alert != null);
            Assert.Equal("Geen video beschikbaar voor HPK-code 1890794.", Alert);
            Answer();
            // Once the alert is answered, the loading indicator must be hidden again.
            Assert.False(Find<VisualElement>("IndicatorSL").IsVisible);

            var alerts = new List<string>();
            // Records every dialog's message instead of reading Alert, so the assert below can
            // require exactly one alert for the failing call.
            Action<object> opened = dialog => alerts.Add((dialog as AlertArguments)?.Message);
            var address = WebServiceConfig.VideoUrl;
            // Points the video lookup at a path the local server does not serve, so the call
            // fails.
            WebServiceConfig.VideoUrl = $"http://127.0.0.1:{TestEnvironment.Port}/ConnectorSuite.svc/Missing";
            HeadlessHost.DialogOpened += opened;
            try
            {
                Tap(AppLanguage.view_package_insert);
                WaitFor(() => alerts.Contains(AppLanguage.unexpected_error));
            }
            finally { WebServiceConfig.VideoUrl = address; HeadlessHost.DialogOpened -= opened; }
            // The failure gives a single unexpected_error alert, and the app stays on
            // MedicineInformation.
            Assert.Equal(new[] { AppLanguage.unexpected_error }, alerts);
            Assert.IsType<MedicineInformation>(CurrentPage);
        }
    }
}
