/*
 * Builds two feature classes in memory: two adjoining square stands carrying STAND and AGE, and
 * three plot points with placeholder values. It then overlays the stands onto the plots for STAND
 * and AGE over every point (no selection, no OID list) and prints each point's two values.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Geodatabase;
using SpatialOperations;

namespace OverlayExample {

    class Program {

        static void Main() {
            // The plots get the same STAND and AGE fields as the stands because the overlay writes
            // into them.
            FeatureClass stands = new FeatureClass("STAND", "AGE"), plots = new FeatureClass("STAND", "AGE");
            stands.Add("POLYGON ((0 0, 10 0, 10 10, 0 10, 0 0))", "A1", 40);
            stands.Add("POLYGON ((10 0, 20 0, 20 10, 10 10, 10 0))", "B2", 75);
            plots.Add("POINT (5 5)", "-", 0);
            plots.Add("POINT (15 5)", "-", 0);
            // This point at x 30 lies outside both squares.
            plots.Add("POINT (30 5)", "-", 0);

            new SpatialOverlay().overlay(stands, plots, new List<s_Overlay_Items> {
                new s_Overlay_Items("STAND", "STAND"), new s_Overlay_Items("AGE", "AGE") }, false, null);

            for (int oid = 1; oid <= 3; oid++)
                Console.WriteLine("point " + oid + ": " + plots.get_Value(oid, "STAND") + " " + plots.get_Value(oid, "AGE"));
        }
    }
}
