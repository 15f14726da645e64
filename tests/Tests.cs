/*
 * Two xUnit classes. One starts SilvAssistEXE first alone and then beside an ArcMap stub process,
 * and expects it to run until that process ends and to exit with code 0. The other gets fresh
 * stands and four plots for each test, because xUnit builds a new instance per test. It runs the
 * overlay while a WinForms timer closes any message box, then checks the STAND value left on each
 * plot.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using SpatialOperations;
using Xunit;

namespace Tests {

    public class SilvAssistEXETests {

        static Process Start(string file, string arguments = "") {
            // Goes four folders up from the test output directory to reach the folder the given
            // relative paths start from.
            return Process.Start(AppDomain.CurrentDomain.BaseDirectory + "/../../../../" + file, arguments);
        }

        [Fact]
        public void ExitsWhenArcMapEnds() {
            string program = "SilvAssistEXE/bin/Debug/net10.0/SilvAssistEXE";
            Process alone = Start(program);
            Assert.True(alone.WaitForExit(10000));
            Assert.Equal(0, alone.ExitCode);

            Process arcMap = Start("stubs/ArcMap", "4");
            Process waiting = Start(program);
            // While the ArcMap stub still runs, SilvAssistEXE must still be alive after two
            // seconds.
            Assert.False(waiting.WaitForExit(2000));
            Assert.True(arcMap.WaitForExit(10000) && waiting.WaitForExit(10000));
            Assert.Equal(0, waiting.ExitCode);
        }
    }

    public class SpatialOverlayTests {

        FeatureClass stands = new FeatureClass("STAND");
        FeatureClass plots = new FeatureClass("STAND");

        public SpatialOverlayTests() {
            stands.Add("POLYGON ((0 0, 10 0, 10 10, 0 10, 0 0))", "A1");
            stands.Add("POLYGON ((10 0, 20 0, 20 10, 10 10, 10 0))", "B2");
            foreach (string point in new[] { "POINT (5 5)", "POINT (15 5)", "POINT (10 5)", "POINT (30 5)" })
                plots.Add(point, "-");
        }

        // Closes each message box as a user clicking OK would; returns their captions.
        List<string> Overlay(string origin, bool selected = false, List<int> oids = null) {
            List<string> captions = new List<string>();
            // A WinForms timer ticks only while a message loop runs, which a modal message box
            // provides, so open boxes are closed during the overlay call.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate {
                foreach (Form box in Application.OpenForms.Cast<Form>().ToList()) {
                    captions.Add(box.Text);
                    box.Close();
                }
            };
            timer.Start();
            new SpatialOverlay().overlay(stands, plots, new List<s_Overlay_Items> { new s_Overlay_Items("STAND", origin) }, selected, oids);
            timer.Stop();
            return captions;
        }

        string Plots() {
            // Example: after the first test this gives "A1 B2 B2 -" for OIDs 1 to 4 in order.
            return string.Join(" ", Enumerable.Range(1, 4).Select(oid => plots.get_Value(oid, "STAND")));
        }

        [Fact]
        public void CopiesPolygonValuesToThePointsInside() {
            Overlay("STAND");
            // The point at 10 5 lies on the shared edge and intersects both squares. The expected
            // value B2 is the second stand's. The point at 30 5 keeps "-".
            Assert.Equal("A1 B2 B2 -", Plots());
        }

        [Fact]
        public void ReportsAMissingPolygonFieldAndWritesNothing() {
            // Exactly one box, captioned "Error on Overlay", is expected, and every plot keeps
            // "-".
            Assert.Equal(new[] { "Error on Overlay" }, Overlay("MISSING"));
            Assert.Equal("- - - -", Plots());
        }

        [Fact]
        public void CopiesOnlyToTheSelectedPoints() {
            // With selected set, only OID 2 may change, even though OIDs 1 and 3 also lie inside a
            // stand.
            Overlay("STAND", true, new List<int> { 2 });
            Assert.Equal("- B2 - -", Plots());
        }
    }
}
