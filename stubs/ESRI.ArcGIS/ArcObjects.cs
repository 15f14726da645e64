// Stand-in for ArcGIS's ArcObjects: the members that SpatialOperations calls, over a feature class
// in memory. Shapes and their intersection are NetTopologySuite's.
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.IO;

namespace ESRI.ArcGIS.Geometry {

    public interface IGeometry { }
    public interface IPolygon : IGeometry { }

    public class Shape : IPolygon {
        public NetTopologySuite.Geometries.Geometry geometry;
        public Shape(string wkt) => geometry = new WKTReader().Read(wkt);
    }
}

namespace ESRI.ArcGIS.Geodatabase {

    using ESRI.ArcGIS.Geometry;

    public enum esriSpatialRelEnum { esriSpatialRelIntersects }

    public interface IQueryFilter { string WhereClause { get; set; } }

    public interface ISpatialFilter : IQueryFilter {
        IGeometry Geometry { get; set; }
        string GeometryField { get; set; }
        esriSpatialRelEnum SpatialRel { get; set; }
    }

    public class QueryFilterClass : IQueryFilter { public string WhereClause { get; set; } }

    public class SpatialFilterClass : QueryFilterClass, ISpatialFilter {
        public IGeometry Geometry { get; set; }
        public string GeometryField { get; set; }
        public esriSpatialRelEnum SpatialRel { get; set; }
    }

    public interface IFeature {
        IGeometry Shape { get; }
        object get_Value(int index);
        void set_Value(int index, object value);
    }

    public interface IFeatureCursor {
        IFeature NextFeature();
        int FindField(string name);
        void UpdateFeature(IFeature feature);
    }

    public interface IFeatureClass {
        string OIDFieldName { get; }
        IFeatureCursor Search(IQueryFilter filter, bool recycling);
        IFeatureCursor Update(IQueryFilter filter, bool recycling);
    }

    // A copy of a row, stored back by UpdateFeature.
    class Feature : IFeature {
        public object[] stored, values;
        public IGeometry Shape => (IGeometry)values[1];
        public object get_Value(int index) => values[index];
        public void set_Value(int index, object value) => values[index] = value;
    }

    class FeatureCursor : IFeatureCursor {
        public List<string> fields;
        public IEnumerator<object[]> rows;

        public IFeature NextFeature() =>
            rows.MoveNext() ? new Feature { stored = rows.Current, values = (object[])rows.Current.Clone() } : null;
        public int FindField(string name) => fields.IndexOf(name);
        public void UpdateFeature(IFeature feature) => ((Feature)feature).values.CopyTo(((Feature)feature).stored, 0);
    }

    // Fields: the OID, the shape, then the given ones.
    public class FeatureClass : IFeatureClass {
        List<string> fields = new List<string> { "OBJECTID", "SHAPE" };
        List<object[]> rows = new List<object[]>();

        public FeatureClass(params string[] fieldNames) => fields.AddRange(fieldNames);
        public string OIDFieldName => fields[0];

        public void Add(string wkt, params object[] values) =>
            rows.Add(new object[] { rows.Count + 1, new Shape(wkt) }.Concat(values).ToArray());
        public object get_Value(int oid, string field) => rows[oid - 1][fields.IndexOf(field)];

        public IFeatureCursor Update(IQueryFilter filter, bool recycling) => Search(filter, recycling);
        /// <summary>
        /// The recycling argument is ignored and every NextFeature returns a fresh copy of the row,
        /// unlike ArcObjects, where a recycling cursor reuses one feature object. GeometryField and
        /// SpatialRel are also ignored here, so the test is always intersection.
        /// </summary>
        public IFeatureCursor Search(IQueryFilter filter, bool recycling) {
            ISpatialFilter spatial = filter as ISpatialFilter;
            IEnumerable<object[]> kept = rows;
            if (spatial != null && spatial.Geometry != null)
                kept = kept.Where(r => ((Shape)spatial.Geometry).geometry.Intersects(((Shape)r[1]).geometry));
            if (filter != null && !string.IsNullOrEmpty(filter.WhereClause)) {
                // The library's one form: <OID field> IN (a,b,...)
                string list = filter.WhereClause.Replace(OIDFieldName + " IN (", "").TrimEnd(')');
                kept = kept.Where(r => list.Split(',').Select(int.Parse).Contains((int)r[0]));
            }
            return new FeatureCursor { fields = fields, rows = kept.ToList().GetEnumerator() };
        }
    }
}
