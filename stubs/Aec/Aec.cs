// Stand-in for the AutoCAD Architecture (Autodesk.Aec) API: the types and members that
// src/lantara/datamngr/Aec/AecUtil.cs calls, as plain objects on the AutoCAD stand-in's
// DBObject/Entity. AutoCAD Architecture is part of the host and is not rebuilt here.
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Aec.ApplicationServices
{
    // The namespace is imported by AecUtil; nothing in it is called.
    internal static class Placeholder { }
}

namespace Autodesk.Aec.PropertyData
{
    public enum DataType { Integer, Real, TrueFalse, AutoIncrement, AlphaIncrement, Graphic }
}

namespace Autodesk.Aec.DatabaseServices
{
    public enum RelationType { Undefined = 0 }

    public class AecCountedCollection
    {
        public int Count { get; set; }
    }

    public class Geo : Entity
    {
        public ObjectId AnchorId { get; set; }
        public string DisplayName { get; set; } = "";
        public Point3d Location { get; set; }
        public double Rotation { get; set; }
        public string LayerKey { get; set; } = "";
        public double Area { get; set; }
    }

    public class BlockReference : Geo
    {
        public ObjectId BlockDefId { get; set; }
        public Scale3d Scale { get; set; } = new Scale3d(1.0);
    }

    public class MultiViewBlockReference : BlockReference
    {
        /// <summary>
        /// No member adds to this collection, so every reference in this stub has no view
        /// instances; in AutoCAD Architecture a multi-view block reference holds its view instances
        /// here.
        /// </summary>
        public MultiViewBlockViewInstanceCollection ViewInstances { get; } = new MultiViewBlockViewInstanceCollection();
    }

    public class MultiViewBlockViewInstanceCollection : IEnumerable
    {
        private readonly List<MultiViewBlockViewInstance> m_items = new List<MultiViewBlockViewInstance>();
        public int Count { get { return m_items.Count; } }
        public MultiViewBlockViewInstance this[int index] { get { return m_items[index]; } }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class MultiViewBlockViewInstance
    {
        public MultiViewBlockAttributeReferenceCollection AttributeReferences { get; } = new MultiViewBlockAttributeReferenceCollection();
        public void NeedsAttributeUpdateFullCheckIncludeWidth(bool includeWidth) { }
    }

    public class MultiViewBlockAttributeReferenceCollection : IEnumerable
    {
        private readonly List<MultiViewBlockAttributeReference> m_items = new List<MultiViewBlockAttributeReference>();
        public int Count { get { return m_items.Count; } }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class MultiViewBlockAttributeReference
    {
        public AttributeReference Attribute { get; set; }
        public string Description { get; set; } = "";
        public string Prompt { get; set; } = "";
        public bool NeedsUpdate { get; set; }
    }

    public class MultiViewBlockDefinition : DictionaryRecord { }

    public class DictionaryRecord : DBObject
    {
        public string Name { get; set; } = "";
    }

    public class Anchor : DBObject { }

    public class AnchorToReference : Anchor
    {
        /// <summary>
        /// Nothing adds to this list, so ReferenceObjectCount is always 0 here and
        /// GetReferenceObjectAt throws for any index, unlike the real anchor, which lists the
        /// objects it ties together.
        /// </summary>
        private readonly List<ObjectId> m_references = new List<ObjectId>();
        public int ReferenceObjectCount { get { return m_references.Count; } }
        public ObjectId GetReferenceObjectAt(int index, ref RelationType relation)
        {
            relation = RelationType.Undefined;
            return m_references[index];
        }
    }

    public class ListDefinition : DictionaryRecord
    {
        private readonly ObjectIdCollection m_items = new ObjectIdCollection();
        /// <summary>
        /// The list stays empty because nothing adds to it, so no list items are returned, where
        /// the real definition gives the ids of its items.
        /// </summary>
        public ObjectIdCollection GetListItems() { return m_items; }
    }

    public class ListItem : DBObject
    {
        public string Name { get; set; } = "";
    }

    public class DictionaryListDefinition
    {
        /// <summary>
        /// The database argument is ignored and Records stays empty, so no list definitions are
        /// found in any drawing, unlike AutoCAD Architecture, which reads the drawing's own
        /// dictionary.
        /// </summary>
        public DictionaryListDefinition(Database db) { }
        public string DisplayName { get { return "List Definitions"; } }
        public ObjectIdCollection Records { get; } = new ObjectIdCollection();
    }
}

namespace Autodesk.Aec.Arch.DatabaseServices
{
    using Autodesk.Aec.DatabaseServices;

    public enum WallJustificationType { Left, Center, Right, Baseline }

    public class Space : Geo
    {
        public string Name { get; set; } = "";
        public ObjectId StyleId { get; set; }
        public double Perimeter { get; set; }
        public double Width { get; set; }
        public double HeightAtBottomOfSpaceBelowFloor { get; set; }
        public double HeightAtBottomOfSurfaces { get; set; }
        public double HeightAtTopOfFloor { get; set; }
    }

    public class Zone : Geo
    {
        public string Name { get; set; } = "";
        public ObjectId StyleId { get; set; }
        public double BaseArea { get; set; }
        public double CalculateArea { get; set; }
        public double CalculatePerimeter { get; set; }
        public int TotalNumberOfSpaces { get; set; }
        public int TotalNumberOfZones { get; set; }
    }

    public class Railing : Geo
    {
        public ObjectId StyleId { get; set; }
        public int BalusterCount { get; set; }
        public double BalusterSpacing { get; set; }
        public int BalustersPerTread { get; set; }
        public int BottomrailCount { get; set; }
        public double BottomrailHeight { get; set; }
        public double BottomrailSlopingHeight { get; set; }
        public double BottomrailSpacing { get; set; }
        public int ExplicitPostCount { get; set; }
        public int GuardrailCount { get; set; }
        public double GuardrailHeight { get; set; }
        public double GuardrailOffset { get; set; }
        public double GuardrailSlopingHeight { get; set; }
        public int HandrailCount { get; set; }
        public double HandrailHeight { get; set; }
        public double HandrailOffset { get; set; }
        public double HandrailSlopingHeight { get; set; }
        public int LowerRailCount { get; set; }
        public int MainPostCount { get; set; }
        public double MaxPostSpacing { get; set; }
        public double MinimumLength { get; set; }
        public double MinPostSpacing { get; set; }
        public bool UseStairLandingExtensionAtFloor { get; set; }
        public bool UseStairLandingExtensionAtLanding { get; set; }
    }

    public class Roof : Geo
    {
        public int CountRoofBodies { get; set; }
        public int CountRoofLines { get; set; }
        public bool IsValid { get; set; } = true;
        public double Thickness { get; set; }
    }

    public class SlabBase : Geo
    {
        private double m_thickness;
        public ObjectId StyleId { get; set; }
        public double GrossArea { get; set; }
        public double HighPoint { get; set; }
        public double HorizontalOffset { get; set; }
        public double LowPoint { get; set; }
        public double NetArea { get; set; }
        public double Slope { get; set; }
        public double VerticalOffset { get; set; }
        public void Thickness(double thickness) { m_thickness = thickness; }
    }

    public class Stair : Geo
    {
        public ObjectId StyleId { get; set; }
        public double AdditionalLandingWidth { get; set; }
        public AecCountedCollection Components { get; } = new AecCountedCollection();
        public int ConcreteBodyCount { get; set; }
        public double DistanceFromNarrowEdge { get; set; }
        public int Flags { get; set; }
        public bool IsValid { get; set; } = true;
        public double MinimumHeightPerFlight { get; set; }
        public double MinimumLandingEndExtension { get; set; }
        public double MinimumLandingStartExtension { get; set; }
        public int MinimumTreadsPerFlight { get; set; }
        public double MaximumHeightPerFlight { get; set; }
        public int MaximumTreadsPerFlight { get; set; }
        public double Nosing { get; set; }
        public bool OpenRiser { get; set; }
        public int RiserBodyCount { get; set; }
        public int StringerBodyCount { get; set; }
        public int TreadBackPolylineCount { get; set; }
        public int TreadBodyCount { get; set; }
        public int TreadFrontPolylineCount { get; set; }
        public AecCountedCollection WidthConstraints { get; } = new AecCountedCollection();
        public double Width { get; set; }
    }

    public class OpenFiller : Geo
    {
        public ObjectId StyleId { get; set; }
        public double FrameDepth { get; set; }
        public double FrameWidth { get; set; }
        public double LeafWidth { get; set; }
        public double OpenPercent { get; set; }
        public double Rise { get; set; }
        public double RoughHeight { get; set; }
        public double RoughWidth { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
    }

    public class Door : OpenFiller { }

    public class Opening : Geo
    {
        public ObjectId StyleId { get; set; }
        public double Rise { get; set; }
        public double RoughHeight { get; set; }
        public double RoughWidth { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
    }

    public class Wall : Geo
    {
        public ObjectId StyleId { get; set; }
        public double BaseHeight { get; set; }
        public double CleanupRadius { get; set; }
        public bool DontCleanup { get; set; }
        public double EndCleanupRadius { get; set; }
        public double InstanceWidth { get; set; }
        public WallJustificationType JustificationType { get; set; }
        public double Length { get; set; }
        public double StartCleanupRadius { get; set; }
        public bool UseJustificationLineForCleanups { get; set; }
        public AecCountedCollection WallModifiers { get; } = new AecCountedCollection();
        public AecCountedCollection WallStyleOverrides { get; } = new AecCountedCollection();
        public double Width { get; set; }
    }

    public class CurtainWallLayout : Geo
    {
        public ObjectId StyleId { get; set; }
        public double BaseHeight { get; set; }
        public double Length { get; set; }
    }

    public class CurtainWallUnit : Geo
    {
        public ObjectId StyleId { get; set; }
        public double Height { get; set; }
        public double Length { get; set; }
    }
}

namespace Autodesk.Aec.Building.DatabaseServices
{
    using Autodesk.Aec.DatabaseServices;

    public class Schematic : Geo
    {
        public ObjectId StyleId { get; set; }
        public string Designation { get; set; } = "";
        public string SystemName { get; set; } = "";
        public string Description { get; set; } = "";
    }

    public class SchematicSymbol : Geo
    {
        public ObjectId StyleId { get; set; }
        public ObjectId SchematicSymbolId { get; set; }
        public bool IsIsoMode { get; set; }
        public string SystemName { get; set; } = "";
        public string Description { get; set; } = "";
    }
}

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    using Autodesk.Aec.DatabaseServices;
    using Autodesk.Aec.PropertyData;

    public class ScheduleTable : Geo
    {
        public ObjectId StyleId { get; set; }
        public string Title { get; set; } = "";
        public string Description { get; set; } = "";
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
    }

    public static class PropertyDataServices
    {
        // Property sets are attached in AutoCAD Architecture; a plain drawing has none.
        public static ObjectIdCollection GetPropertySets(DBObject obj) { return new ObjectIdCollection(); }
        public static ObjectIdCollection GetPropertySets(ObjectId id, ObjectId blockRefId, ObjectIdCollection path) { return new ObjectIdCollection(); }
    }

    public class DictionaryPropertySetDefinitions
    {
        /// <summary>
        /// The database argument is ignored and Records stays empty.
        /// </summary>
        public DictionaryPropertySetDefinitions(Database db) { }
        public ObjectIdCollection Records { get; } = new ObjectIdCollection();
        /// <summary>
        /// Gives ObjectId.Null for every name, so no property set definition is ever found, where
        /// the real dictionary looks the name up in the drawing.
        /// </summary>
        public ObjectId GetAt(string name) { return ObjectId.Null; }
    }

    public class PropertyDefinition
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public DataType DataType { get; set; }
        public bool Automatic { get; set; }
        public ObjectId FormatId { get; set; }
        public ObjectId ListDefinitionId { get; set; }
    }

    public class PropertyDefinitionCollection : IEnumerable
    {
        private readonly List<PropertyDefinition> m_items = new List<PropertyDefinition>();
        public int Count { get { return m_items.Count; } }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class PropertySetDefinition : DBObject
    {
        public PropertyDefinitionCollection Definitions { get; } = new PropertyDefinitionCollection();
        public bool IsWriteable { get; set; } = true;
        /// <summary>
        /// Always null here, whatever property or object is asked for; the real definition works
        /// out the value for that object.
        /// </summary>
        public object GetValue(int id, ObjectId objectId, ObjectIdCollection path) { return null; }
    }

    public class PropertySet : DBObject
    {
        private readonly Dictionary<int, object> m_values = new Dictionary<int, object>();
        public string PropertySetDefinitionName { get; set; } = "";
        public ObjectId ObjectAttachedTo { get; set; }
        public void SetAt(int id, object value) { m_values[id] = value; }
        /// <summary>
        /// Gives back the stored object as it was set, or null, without wrapping it in a
        /// PropertyValueUnitPair as AutoCAD Architecture does.
        /// </summary>
        public object GetValueAndUnitAt(int id) { object v; return m_values.TryGetValue(id, out v) ? v : null; }
        /// <summary>
        /// The object id and path are ignored; only the property id picks the value.
        /// </summary>
        public object GetValueAndUnitAt(ObjectId id, ObjectIdCollection path, int propertyId) { return GetValueAndUnitAt(propertyId); }
        /// <summary>
        /// Empty body, so attributes that show property values are not refreshed in this stub.
        /// </summary>
        public void UpdateReferencingAttributes() { }
    }

    public class PropertyValueUnitPair
    {
        public object Value { get; set; }
    }

    public class PropertyDataFormat : DBObject
    {
        public string Prefix { get; set; } = "";
        public string Suffix { get; set; } = "";
        /// <summary>
        /// Only prefix, ToString and suffix are joined; forDisplay is ignored and no precision,
        /// units or other rules of the real format are applied.
        /// </summary>
        public string FormatObject(object value, bool forDisplay) { return Prefix + (value == null ? "" : value.ToString()) + Suffix; }
    }
}
