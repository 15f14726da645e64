/*
 * Copies attribute values from polygons onto the points that intersect them. overlay walks every
 * polygon and reads its polygon_origin fields into an array whose slots match overlayItems by
 * index. It then calls PolygonValueToPoint, which opens an update cursor on the point layer
 * filtered by that polygon and writes each slot into the paired point_destination field. A point
 * covered by several polygons keeps the values of the last polygon visited. Errors are shown in a
 * message box instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace SpatialOperations {

    /// <summary>
    /// Pairs one polygon field name with the point field that receives its value.
    /// </summary>
    public struct s_Overlay_Items {

        public string point_destination;
        public string polygon_origin;

        public s_Overlay_Items(string d, string o) {
            point_destination = d;
            polygon_origin = o;
        }
    }

    public class SpatialOverlay {

        public void overlay(IFeatureClass polygonLayer, IFeatureClass pointLayer, List<s_Overlay_Items> overlayItems, 
                            bool useSelectedFeatures, List<int> selectedFeatureOIDList) {
            try {
                IFeature polygonFeature;
                ISpatialFilter pFltr = new SpatialFilterClass();
                ISpatialFilter polyFltr = new SpatialFilterClass();
                IPolygon polygon;
                IFeatureCursor pFCursor = null;
                // One slot per overlay item, reused for every polygon, so slot i always belongs to
                // overlayItems[i].
                object[] ObjValue = new object[overlayItems.Count];

                if (useSelectedFeatures == true) {
                    IQueryFilter pQueryFilter = new QueryFilterClass();
                    string s_In = "";
                    // Joins the IDs with commas, so [3, 7, 9] becomes "3,7,9" and the clause reads
                    // "<OID field> IN (3,7,9)".
                    for (int i = 0; i < selectedFeatureOIDList.Count; i++) {
                        if (i == selectedFeatureOIDList.Count - 1)
                            s_In = s_In + selectedFeatureOIDList[i];
                        else
                            s_In = s_In + selectedFeatureOIDList[i] + ",";
                    }
                    pQueryFilter.WhereClause = pointLayer.OIDFieldName + " IN (" + s_In + ")";
                    // Copying the clause onto the point filter makes each update match only listed
                    // points that also intersect the current polygon.
                    pFltr.WhereClause = pQueryFilter.WhereClause;
                    pFCursor = pointLayer.Search(pQueryFilter, false);
                }
                else {
                    pFCursor = pointLayer.Search(null, false);
                }

                polyFltr.GeometryField = "SHAPE";
                polyFltr.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;

                pFCursor = polygonLayer.Search(polyFltr, false);

                polygonFeature = pFCursor.NextFeature();
                while (polygonFeature != null) {
                    polygon = (IPolygon)polygonFeature.Shape;
                    pFltr.Geometry = polygon;
                    pFltr.GeometryField = "SHAPE";
                    pFltr.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;

                    for (int i = 0; i < overlayItems.Count; i++) { 
                        // Field indexes come from the polygon cursor, so polygon_origin names must
                        // exist on the polygon layer.
                        ObjValue[i] = polygonFeature.get_Value(pFCursor.FindField(overlayItems[i].polygon_origin));                       
                    }

                    // With no overlay items there is nothing to write, so the point search is
                    // skipped.
                    if (ObjValue.Length > 0) {
                        PolygonValueToPoint(pFltr, pointLayer, overlayItems, ObjValue);
                    }
                   
                    polygonFeature = pFCursor.NextFeature();
                }
                polygonFeature = null;
                System.Runtime.InteropServices.Marshal.ReleaseComObject(pFCursor);
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message, "Error on Overlay");
            }
        }

        public void PolygonValueToPoint(ISpatialFilter pSpatialFilter, IFeatureClass pointLayer, 
                                        List<s_Overlay_Items> overlayItems, object[] polygon_values) {
            IFeature pFeature;
            IFeatureCursor pFCursor = pointLayer.Update(pSpatialFilter, false);
            try {
                pFeature = pFCursor.NextFeature();
                while (pFeature != null) {
                    for (int i = 0; i < overlayItems.Count; i++) {
                        // Fills point_destination from the value at the same index as its pair.
                        pFeature.set_Value(pFCursor.FindField(overlayItems[i].point_destination), polygon_values[i]);                       
                    }
                    // The change is written to the point layer only when the cursor's
                    // UpdateFeature is called.
                    pFCursor.UpdateFeature(pFeature);
                    pFeature = pFCursor.NextFeature();
                }
                pFeature = null;
                System.Runtime.InteropServices.Marshal.ReleaseComObject(pFCursor);
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message, "Error on Overlay");
            }
        }
    }
}
