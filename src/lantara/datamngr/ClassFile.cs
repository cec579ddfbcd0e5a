/*
 * Holds in-memory records of what is read from AutoCAD drawings: CScanDbInfo chooses which entity
 * kinds and layers a scan reads, CExtDWG wraps a drawing database with its external reference
 * details, and CEntity, CText, CAttrib and CBlock carry values copied out of database objects.
 * CAttrib can be built from an attribute definition, an attribute reference, a dynamic block
 * property or a raw value, and it settles its storage type and emptiness as it does so. It also
 * packs its identity into a delimiter-separated formula string, and static helpers read that
 * string back, including tags that name extended data. CField pulls a prefix, suffix, precision
 * and linked object id out of an attribute's field codes.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

namespace lantara.datamngr
{
    /// <summary>
    /// Pairs a drawing Database with its external reference details; Changed is a plain flag that
    /// nothing in this class sets.
    /// </summary>
    public class CExtDWG//Xref//External reference
    {
        private Database pDb;
        private bool bChanged;

        public Database parentDB;
        public string XrefName;
        public string XrefPath;
        public XrefStatus XrefStatus;
        public bool isXrefAutoOpened;
        public bool isUnloaded = true;

        /// <summary>
        /// Keeps the database for the Database property; parentDB and the xref fields stay unset
        /// until the caller fills them.
        /// </summary>
        public CExtDWG(Database _pDb)
        {
            pDb = _pDb;
        }
        public bool Changed
        {
            get { return bChanged; }
            set { bChanged = value; }
        }
        public Database Database
        {
            get { return pDb; }
        }
        /// <summary>
        /// Counts as an xref only when both a parent database and a non-empty path are set, so a
        /// name or status on its own is not enough.
        /// </summary>
        public bool IsXref
        {
            get { return parentDB != null && !string.IsNullOrEmpty(XrefPath); }
        }
    }
    /// <summary>
    /// Settings for one scan of a drawing. The entity kinds to read are kept as a list used as a
    /// set, and the Read* properties switch single kinds on or off.
    /// </summary>
    public class CScanDbInfo
    {
        /// <summary>
        /// Holds each EntType at most once because Add checks IsSet before adding.
        /// </summary>
        private List<EntType> entTypes = new List<EntType>();
        public string strBlockMask;
        private string m_sLayerMask = "";

        public int iValidEntity;

        public bool bCurrentDWG;
        public bool bFromModelSpace = true;
        public bool bFromLayouts;
        public bool bFromXref;

        public CScanDbInfo(string blockMask) { strBlockMask = blockMask; }

        public CExtDWG pXrefDWG;

        public bool ReadAttFields = true;
        public bool bAttCheckLength;

        /// <summary>
        /// Adding a kind twice does nothing, and removing one that is absent also does nothing.
        /// </summary>
        public void Add(EntType entType) { if (!IsSet(entType)) entTypes.Add(entType);}
        public void Remove(EntType entType) { if (IsSet(entType)) entTypes.Remove(entType); }
        public bool IsSet(EntType entType) { return entTypes.Contains(entType); }
        public void Set(EntType entType, bool bSet) { if (bSet) Add(entType); else Remove(entType); }

        public bool ReadBlockRef { set { Set(EntType.BlockRef, value); } get { return IsSet(EntType.BlockRef); } }
        public bool ReadBlockDef { set { Set(EntType.BlockDef, value); }  get { return IsSet(EntType.BlockDef); } }
        public bool ReadAtrib { set { Set(EntType.BlockAttribute, value); } get { return IsSet(EntType.BlockAttribute); } }
        /// <summary>
        /// This getter and a few others also return true when ReadAllObjects (UnknownObject) is on,
        /// so setting one of them to false has no effect while ReadAllObjects stays set.
        /// </summary>
        public bool ReadEmptyBlocks { set { Set(EntType.BlockRefEmpty, value); } get { return IsSet(EntType.BlockRefEmpty) || IsSet(EntType.UnknownObject); } }
        public bool ReadConstAttrib { set { Set(EntType.ConstantAttribute, value); } get { return IsSet(EntType.ConstantAttribute) || IsSet(EntType.UnknownObject); } }
        public bool ReadExtents { set { Set(EntType.Extents, value); } get { return IsSet(EntType.Extents); } }
        public bool ReadEmptyAttrib { set { Set(EntType.EmptyAttribute, value); } get { return IsSet(EntType.EmptyAttribute); } }
        public bool ReadDynamicBlocks { set { Set(EntType.DynamicBlock, value); } get { return IsSet(EntType.DynamicBlock) || IsSet(EntType.UnknownObject); } }
        public bool ReadAnonymousBlocks { set { Set(EntType.AnonymousBlock, value); } get { return IsSet(EntType.AnonymousBlock) || IsSet(EntType.UnknownObject); } }
        public bool ReadAecObjects { set { Set(EntType.AecObject, value); } get { return false; } }
        public bool ReadAecProperties { set { Set(EntType.AecProperty, value); } get { return IsSet(EntType.AecProperty); } }
        /// <summary>
        /// ReadAllProperties is stored as EntType.UnknownAttribute; CAttrib.Init reads it to decide
        /// whether the full text geometry of attributes is copied.
        /// </summary>
        public bool ReadAllProperties { set { Set(EntType.UnknownAttribute, value); } get { return IsSet(EntType.UnknownAttribute); } }
        public bool ReadAttDefinition { set { Set(EntType.AttDefinitionTable, value); } get { return IsSet(EntType.AttDefinitionTable); } }
        public bool ReadAllObjects { set { Set(EntType.UnknownObject, value); } get { return IsSet(EntType.UnknownObject); } }

        /// <summary>
        /// An empty mask and "*" both mean no layer filter; any other mask counts as a filter.
        /// </summary>
        public bool IsLayerFilter { get { return !string.IsNullOrEmpty(m_sLayerMask) && m_sLayerMask != "*"; } }
        public string LayerMask { get { return m_sLayerMask; } set { m_sLayerMask = value; } }
    }
    /// <summary>
    /// Common values copied from any drawing entity; handle is the numeric Handle.Value, and
    /// pointMin/pointMax are left for callers to fill.
    /// </summary>
    public class CEntity
    {
        public string dwgName;
        public string layout;
        public long handle;
        public Database database;
        public ObjectId objectId;
        public Point3d pointMin;
        public Point3d pointMax;

        public Autodesk.AutoCAD.Colors.Color color;
        private double rotation;
        /// <summary>
        /// rotation is held in radians as set through RotationRad; Rotation returns it passed
        /// through dm.AsDegrees.
        /// </summary>
        public double Rotation { get { return dm.AsDegrees(rotation); } }
        public double RotationRad { get { return rotation; } set { rotation = value; } }
        public string layer = "";
        public int colorIndex = 256; // 256 = "by layer" (default)

        public bool visible = true;
    }
    public class CText : CEntity
    {
        public ObjectId textStyleId;

        public TextHorizontalMode horizontalMode; // Type of horizontal alignment (TextHorizontalMode enum)
        public TextVerticalMode verticalMode;     // Type of vertical alignment (TextVerticalMode enum)
        public AttachmentPoint justify;           // Justification of text (AttachmentPoint enum)

        public bool isMirroredX; // Indicates whether the text has been mirrored in X.
        public bool isMirroredY; // Indicates whether the text has been mirrored in Y.

        public double oblique;    // Oblique. (skew) factor applied to the text */
        public double thickness;  // Text thickness (the extrusion offset along the normal of the text).
        public double widthFactor;// The width factor of this text string.


        public string textString = "";
        public string textStyle = "";
        public Point3d pointOrigin;
        public double height;
    }
    /// <summary>
    /// One attribute-like value (block attribute, attribute definition, dynamic property or plain
    /// named value) together with its storage type and emptiness. EntType records where it came
    /// from, and the same fields feed the Formula string.
    /// </summary>
    public class CAttrib : CText
    {
        public StorageType type;
        public string tag;
        public string prompt;
        public string expres;
        public string prefix;
        public string suffix;
        public string valueFormated;
        public CAttrib definition;
        public CField field;
        public string mask;
        public bool isReadOnly;
        public bool isEmpty = true;

        public int length;
        public object[] allowedValues;
        public object oValue;

        public EntType entType = EntType.UnknownAttribute;

        // Dynamic only
        public short propertyType;

        public enum StorageType
        {
            None = 0,
            Integer = 1,
            Double = 2,
            String = 3,
            ObjectId = 4
        }

        /// <summary>
        /// Builds a named string value with empty text but marks it as not empty, unlike the other
        /// constructors, which work emptiness out from the value.
        /// </summary>
        public CAttrib(string sName)
        {
            tag = sName;
            oValue = "";
            textString = "";
            type = StorageType.String;
            entType = EntType.Entity;
            isEmpty = false;
        }
        /// <summary>
        /// Works out the storage type from the runtime type of oVal; a null or unsupported value
        /// gets StorageType.None, so none of the emptiness checks in Init match and isEmpty ends up
        /// false.
        /// </summary>
        public CAttrib(string sName, object oVal, EntType enttyp)
        {
            StorageType styp = GetType(oVal);
            Init(sName, oVal, styp, enttyp);
        }
        public CAttrib(string sName, object oVal, StorageType stortype)
        {
            Init(sName, oVal, stortype, EntType.Entity);
        }
        public CAttrib(string sName, object oVal, StorageType stortype, EntType enttyp)
        {
            Init(sName, oVal, stortype, enttyp);
        }
        /// <summary>
        /// isEmpty depends on the runtime value: a boxed int is empty when it is 0, whatever
        /// stortype says. A value that cannot be converted to the storage type throws and is
        /// treated as empty.
        /// </summary>
        public void Init(string sName, object oVal, StorageType stortype, EntType enttyp)
        {
            tag = sName;
            oValue = oVal;
            textString = su.ToString(oValue).TrimEnd(); 
            type = stortype; entType = enttyp;
            isReadOnly = dm.IsReadOnlyAcadAtt(sName);

            try
            {
                // Example: a boxed short 0 is not an int, so it falls to the stortype checks; with
                // Integer, Convert.ToInt64 gives 0 and it is empty. A string "abc" with Double
                // makes Convert throw, and the catch marks it empty.
                if (oVal == null) isEmpty = true;
                else if (0.GetType() == oVal.GetType()) isEmpty = oVal.Equals(0);
                else isEmpty =  (stortype == StorageType.String && string.IsNullOrEmpty(textString)) ||
                                (stortype == StorageType.Double && Convert.ToDouble(oValue) == 0.0) ||
                                (stortype == StorageType.Integer && Convert.ToInt64(oValue) == 0);
            }catch { isEmpty = true; }
        }
        /// <summary>
        /// Copies an attribute definition. A constant definition becomes ConstantAttribute, any
        /// other becomes AttDefinitionTable, and type is never set, so it stays StorageType.None
        /// until AddValue fills it.
        /// </summary>
        public CAttrib(AttributeDefinition pDef) {
            tag = pDef.Tag;
            this.colorIndex = pDef.ColorIndex;
            this.color = pDef.Color;
            this.handle = pDef.Handle.Value;
            this.height = pDef.Height;
            this.horizontalMode = pDef.HorizontalMode;
            this.entType = (pDef.Constant ? EntType.ConstantAttribute : EntType.AttDefinitionTable);
            this.isMirroredX = pDef.IsMirroredInX;
            this.isMirroredY = pDef.IsMirroredInY;
            this.justify = pDef.Justify;
            this.layer = pDef.Layer;
            this.objectId = pDef.ObjectId;
            this.oblique = pDef.Oblique;
            this.pointOrigin = pDef.Position;
            this.prompt = pDef.Prompt;
            this.RotationRad = pDef.Rotation;
            this.textString = pDef.TextString;
            this.oValue = this.textString;
            this.isEmpty = string.IsNullOrEmpty(this.textString);
            this.textStyleId = pDef.TextStyleId;
            // The style name is read only when the style id is valid; otherwise textStyle keeps
            // its default "".
            if (pDef.TextStyleId.IsValid) this.textStyle = pDef.TextStyleName;
            this.thickness = pDef.Thickness;
            this.verticalMode = pDef.VerticalMode;
            // Visible only when the entity is visible and the definition is not flagged Invisible.
            this.visible = pDef.Visible && !pDef.Invisible;
            this.widthFactor = pDef.WidthFactor;
        }
        public CAttrib(AttributeReference pAttrib, CScanDbInfo pScanDbInfo)
        {
            Init(pAttrib, EntType.BlockAttribute, pScanDbInfo);
        }
        public CAttrib(DynamicBlockReferenceProperty prop)
        {
            Init(prop);
        }
        /// <summary>
        /// Reads the property value only while oValue is still null. A new object from the
        /// constructor always reads it, but a second call on an existing object keeps the earlier
        /// value and text.
        /// </summary>
        public void Init(DynamicBlockReferenceProperty prop)
        {
            tag = prop.PropertyName;
            if (oValue == null)
            {
                oValue = prop.Value;
                textString = su.ToString(oValue).TrimEnd(); 
            }
            entType = EntType.DynamicAttribute;
            prompt = prop.Description;
            isEmpty = string.IsNullOrEmpty(textString);
            propertyType = prop.PropertyTypeCode;
            // allowedValues may be empty; Formula writes its length, or "0" when it is null.
            allowedValues = prop.GetAllowedValues();
            isReadOnly = prop.ReadOnly;
            visible = prop.Show;
        }
        /// <summary>
        /// A non-attribute DBText gives its TextString untouched. An attribute holding multiline
        /// text gives the MText contents, and any other attribute gives its TextString with
        /// trailing whitespace removed.
        /// </summary>
        public static string GetText(DBText dbText)
        {
            if (dbText == null) return "";
            if (! (dbText is AttributeReference)) return dbText.TextString;

            AttributeReference at = (dbText as AttributeReference);
            if (at == null) return dbText.TextString;

            if (at.IsMTextAttribute && at.MTextAttribute != null)
                return at.MTextAttribute.Text;
            else return at.TextString.TrimEnd();
        }
        /// <summary>
        /// Copies an attribute reference as a string value. isEmpty is tested on the raw
        /// TextString, not on the text from GetText, so a multiline attribute is judged by its
        /// single-line text.
        /// </summary>
        public void Init(AttributeReference pAttrib, EntType source, CScanDbInfo pScanDbInfo)
        {
            tag = pAttrib.Tag;
            textString = GetText(pAttrib);
            oValue = textString;
            type = StorageType.String;
            entType = source;
            isReadOnly = pAttrib.IsConstant;
            isEmpty = string.IsNullOrEmpty(pAttrib.TextString);

            this.colorIndex = pAttrib.ColorIndex;
            this.color = pAttrib.Color;
            // With an invalid layer id the layer stays "".
            if (pAttrib.LayerId.IsValid)
                this.layer = pAttrib.Layer;
            this.visible = pAttrib.Visible && !pAttrib.Invisible;
            this.height = pAttrib.Height;

            try
            {
                // The field is read only when the scan asks for fields, the attribute has one, and
                // its database is present and not disposed; a failure is logged and the attribute
                // is still kept without a field.
                if (pScanDbInfo.ReadAttFields && pAttrib.HasFields && pAttrib.Database!=null && !pAttrib.Database.IsDisposed)
                {
                    // Opens its own transaction on the attribute's database so the Field object
                    // can be read; both the transaction and the field are disposed at the end of
                    // the block.
                    using (Transaction tr = pAttrib.Database.TransactionManager.StartTransaction())
                    using (Field fld = (Field)tr.GetObject(pAttrib.GetField(), OpenMode.ForRead, false))
                    {
                        if (fld != null)
                            field = new CField(pAttrib, fld);
                    }
                }
            }
            catch (System.Exception e1) { gc.DebugErrorLog(e1, "CAttrib read Field "); }

            // The text style, alignment, rotation, mirroring and width come in only when
            // ReadAllProperties is set; otherwise they keep their defaults.
            if (pScanDbInfo.ReadAllProperties)
            {
                textStyleId = pAttrib.TextStyleId;
                if (pAttrib.TextStyleId.IsValid) textStyle = pAttrib.TextStyleName;
                horizontalMode = pAttrib.HorizontalMode;
                RotationRad = pAttrib.Rotation;
                verticalMode = pAttrib.VerticalMode;
                justify = pAttrib.Justify;
                isMirroredX = pAttrib.IsMirroredInX;
                isMirroredY = pAttrib.IsMirroredInY;
                oblique = pAttrib.Oblique;
                thickness = pAttrib.Thickness;
                widthFactor = pAttrib.WidthFactor;
            }
        }

        public string Name { get { return tag; } }
        /// <summary>
        /// Maps the storage type to a column type name; ObjectId is stored as Integer, and both
        /// None and String fall to Varchar.
        /// </summary>
        public string SqlType
        {
            get
            {
                if (type == StorageType.Double) return "Double";
                else if (type == StorageType.Integer) return "Integer";
                else if (type == StorageType.ObjectId) return "Integer";
                else return "Varchar";
            }
        }
        /// <summary>
        /// Accepts "Real" as a Double alias and "Long" as an Integer alias; any other name, null
        /// included, gives String.
        /// </summary>
        public StorageType TypeSql2Storage(string sType)
        {
            if (su.Equals(sType, "Double") || su.Equals(sType, "Real")) 
                return StorageType.Double;
            if (su.Equals(sType, "Integer") || su.Equals(sType, "Long")) 
                return StorageType.Integer;
            else return StorageType.String;
        }

        /// <summary>
        /// Formula: entType + "¸" + type + "¸" + Name + "¸" + propertyType + "¸" + allowedValues.Length.ToString() + "¸" + (field != null ? "F" : " ")
        /// </summary>
        public string Formula
        {
            // The six parts sit at indices 0 to 5, and Formula2EntType, Formula2Type,
            // Formula2TagName, Formula2PropertyType, Formula2AllowedValuesCount and
            // Formula2AttCode each read one of them. Example: a property WIDTH with propertyType
            // 2, three allowed values and no field gives "<entType>¸<type>¸WIDTH¸2¸3¸ ", where
            // both enums are written as numbers.
            get { return entType.GetHashCode().ToString() + Delimiter + type.GetHashCode().ToString() + Delimiter + Name + Delimiter + propertyType.ToString()  + Delimiter + (allowedValues==null ? "0" : allowedValues.Length.ToString()) + Delimiter + (field!=null ? "F" : " "); }
        }
        /// <summary>
        /// Two attributes match when their names agree case-insensitively and both storage type and
        /// source kind are the same; value and text are ignored.
        /// </summary>
        public static bool IsEqual(CAttrib par1, CAttrib par2)
        {
            if (par1.Name.Equals(par2.Name, StringComparison.InvariantCultureIgnoreCase) && par1.type == par2.type && par1.entType == par2.entType)
                return true;
            return false;
        }
        public bool IsEqual(CAttrib par) { return (IsEqual(this, par)); }
        /// <summary>
        /// Merges a matching attribute: once this one is not empty it stays so, and a None type
        /// takes the other's type.
        /// </summary>
        public void AddValue(CAttrib par)
        {
            if (isEmpty) isEmpty = par.isEmpty;
            if (type == 0) type = par.type;

        }
        public static string Delimiter { get { return "¸"; } }
        /// <summary>
        /// Gives null for a string with no delimiter or a tag outside the XData form, "" when the
        /// tag equals acad.FormulaXData, and otherwise the text after that prefix plus one
        /// separator character.
        /// </summary>
        public static string Formula2XDataRegap(string sFormula)
        {
            if (sFormula == null || !sFormula.Contains(Delimiter)) return null;
            string strTagName = Formula2TagName(sFormula);
            if (su.Equals(strTagName, acad.FormulaXData))
                return "";
            if (!strTagName.StartsWith(acad.FormulaXData))
                return null;
            else return strTagName.Substring(acad.FormulaXData.Length+1);
        }
        /// <summary>
        /// Gives the text "null" when the formula is not an XData formula, the handle is 0 or no
        /// database is found, and "" when no entity has that handle.
        /// </summary>
        public static string GetXData(string sFile, long lHandle, string sFormula)
        {
            string str = Formula2XDataRegap(sFormula);
            if (str == null) return "null";
            Database pDb = acad.GetDatabase(sFile);
            if (lHandle == 0 || pDb == null) return "null";
            using (Transaction t = pDb.TransactionManager.StartTransaction())
                using (Entity ent = acad.Handle2Entity(t, pDb, lHandle, OpenMode.ForRead))
                    if (ent != null)
                        return acadUtil.XData2String(ent, str);
            return "";
        }
        public static bool IsXDataFormula(string sFormula)
        {
            if (sFormula == null) return false;
            string strTagName = Formula2TagName(sFormula);
            // Matches a plain tag name as well as a packed formula, since Formula2TagName returns
            // undelimited strings unchanged.
            return su.Equals(strTagName, acad.FormulaXData) || strTagName.StartsWith(acad.FormulaXData);
        }
        /// <summary>
        /// Equal strings match. When exactly one side is a packed formula, its tag name is compared
        /// with the other side; two different packed formulas never match.
        /// </summary>
        public static bool IsEqualFormula(string sFormula, string strTagName)
        {
            if (su.Equals(sFormula, strTagName)) return true;
            if (sFormula.Contains(Delimiter) && !strTagName.Contains(Delimiter)) return su.Equals(strTagName, Formula2TagName(sFormula));
            else if (!sFormula.Contains(Delimiter) && strTagName.Contains(Delimiter)) return su.Equals(sFormula, Formula2TagName(strTagName));
            return false;
        }
        /// <summary>
        /// A string without the delimiter is already a tag name and comes back unchanged.
        /// </summary>
        public static string Formula2TagName(string sFormula) { 
            if (sFormula==null ||  !sFormula.Contains(Delimiter)) return sFormula;
            else return GetFormulaSub(sFormula, 2); 
        }
        public static string Formula2AttCode(string sFormula)
        {
            // Gives "F" when the packed attribute had a field, " " when it did not, and "" for a
            // string that is not a formula.
            if (sFormula == null || !sFormula.Contains(Delimiter)) return "";
            return GetFormulaSub(sFormula, 5);
        }
        public static bool Formula2HasField(string sFormula) { return Formula2AttCode(sFormula) == "F"; }
        public static int Formula2PropertyType(string sFormula) { return su.String2Int(GetFormulaSub(sFormula, 3)); }
        public static int Formula2AllowedValuesCount(string sFormula) { return su.String2Int(GetFormulaSub(sFormula, 4)); }
        public static StorageType Formula2Type(string sFormula)
        {
            StorageType type = StorageType.String;
            // On any parsing failure the type stays String.
            try { type = (StorageType)su.String2Int(GetFormulaSub(sFormula, 1)); }catch { }
            return type;
        }
        /// <summary>
        /// Gives "" for a null or empty string, or when the part cannot be taken, so every
        /// Formula2* reader falls back to its default instead of throwing.
        /// </summary>
        public static string GetFormulaSub(string sFormula, int iPos)
        {
            if (string.IsNullOrEmpty(sFormula)) return "";
            try
            {
                string[] sa = su.String2Array(sFormula, Delimiter, iPos + 1);
                return sa[iPos];
            }catch { }
            return "";
        }
        /// <summary>
        /// On any failure the result stays UnknownAttribute.
        /// </summary>
        public static EntType Formula2EntType(string sFormula)
        {
            EntType entType = EntType.UnknownAttribute;
            try
            {
                entType = (EntType)su.String2Int(GetFormulaSub(sFormula, 0));
            }
            catch { }
            return entType;
        }
        /// <summary>
        /// Shows the prompt, or the name when there is no prompt, then the source kind and storage
        /// type. Example: a dynamic property with prompt "Width", propertyType 2 and type Double
        /// reads "Width (DynamicAttribute - " plus the text gc.S gives for "Distance", then
        /// "-&gt;Double)".
        /// </summary>
        public string Description
        {
            get
            {
                string sSufix = "";
                try
                {
                    if (this.entType == EntType.DynamicAttribute)
                    {
                        if (propertyType == 1) sSufix = " - " + gc.S("Angular");
                        else if (propertyType == 2) sSufix = " - " + gc.S("Distance");
                        else if (propertyType == 3) sSufix = " - " + gc.S("Area");
                    }
                }catch { }
                sSufix += "->" + type.ToString();
                return (string.IsNullOrEmpty(prompt) ? Name : prompt) + " (" + entType.ToString() + sSufix + ")";
            }
        }

        /// <summary>
        /// Int16, Int32 and Int64 map to Integer, Double and Single map to Double, and string and
        /// ObjectId map to their own kinds; any other type, such as decimal or bool, gives None.
        /// </summary>
        public static StorageType GetType(object oValue)
        {
            if (oValue == null) return StorageType.None;
            try
            {
                Type typ = oValue.GetType();
                if (typ == "".GetType() || typ == Type.GetType("System.String", false, true))
                    return StorageType.String;
                if (typ == 123.GetType() || typ == Type.GetType("System.Int32", false, true) || typ == Type.GetType("System.Int16", false, true) || typ == Type.GetType("System.Int64", false, true))
                    return StorageType.Integer;
                if (typ == 123.123.GetType() || typ == Type.GetType("System.Double", false, true) || typ == Type.GetType("System.Single", false, true))
                    return StorageType.Double;
                if (typ == typeof(ObjectId))
                    return StorageType.ObjectId;
            }
            catch { }
            return StorageType.None;
        }
    }
    /// <summary>
    /// Field details of one attribute, built only by CAttrib.Init when the attribute has a field.
    /// PreserveFields and FieldStripOption are the two field-code forms that the parsing helpers
    /// read.
    /// </summary>
    public class CField
    {
        public ObjectId AttId;
        public ObjectId FieldId;
        public string FieldCode;
        public string FieldValue;
        public string FieldStripOption;
        public string PreserveFields;

        public CField(AttributeReference pAttrib, Field pField)
        {
            AttId = pAttrib.ObjectId;
            FieldId = pField.ObjectId;
            FieldValue = pField.GetStringValue();
            PreserveFields = pField.GetFieldCode(FieldCodeFlags.PreserveFields);
            FieldStripOption = pField.GetFieldCode(FieldCodeFlags.StripOptions);
            // FieldCode is a readable summary that joins the evaluated text, evaluator id, format,
            // value, data type and both code forms.
            FieldCode = pField.GetFieldCode(FieldCodeFlags.EvaluatedText) +
                            "; eid=" + pField.EvaluatorId +
                            "; f=" + pField.Format +
                            "; sv=" + pField.GetStringValue() +
                            "; dt=" + pField.DataType +
                            " pf:" + pField.GetFieldCode(FieldCodeFlags.PreserveFields) +
                            "; so:" + pField.GetFieldCode(FieldCodeFlags.StripOptions);
        }

        public bool IsArea { get { return FieldStripOption.Contains(".Area"); } }
        public bool IsLength { get { return FieldStripOption.Contains(".Length"); } }
        /// <summary>
        /// Builds a printf-style mask; with prefix "Area: ", precision 2 and suffix " m" it gives
        /// "Area: %.2f m".
        /// </summary>
        public string GetMask()
        {
            string sFormat = string.Format(@"%.{0}f", GetPrecision());
            return GetPrefix()  + sFormat + GetSuffix();
        }
        public string GetPrefix() { return GetPS(0); }
        public string GetSuffix() { return GetPS(1); }
        /// <summary>
        /// Reads "%ps[prefix,suffix]" from PreserveFields, where index 0 is the prefix and 1 the
        /// suffix. An escaped "\," is swapped for "¸" so that it is not split, then turned back
        /// into a plain comma: "%ps[,m\,2]" gives the suffix "m,2". Without a match at a position
        /// above 0 the result is "".
        /// </summary>
        public string GetPS(int iIndex)
        {
            string s = this.PreserveFields;
            int iPos = s.IndexOf("%ps[");
            int iPos2 = s.IndexOf("]", iPos + 1);
            if (iPos > 0 && iPos2 > iPos)
            {
                string s1 = s.Substring(iPos + 4, iPos2 - iPos - 4);
                if (s1.Contains(@"\,"))
                    s1 = s1.Replace(@"\,", "¸");
                string[] sa = su.String2Array(s1, ",", 2);
                if (sa[iIndex].Contains("¸")) sa[iIndex] = sa[iIndex].Replace('¸', ',');
                return sa[iIndex];
            }else return "";
        }
        /// <summary>
        /// Reads only the one character after "%pr", so "%pr2" gives 2; with no "%pr" past the
        /// first position it gives 0.
        /// </summary>
        public int GetPrecision()
        {
            string s = this.PreserveFields;
            int iPos = s.IndexOf("%pr");
            if (iPos > 0) return su.String2Int(s.Substring(iPos + 3, 1));
            return 0;
        }
        public ObjectId GetLinkedObjectId()
        {
            return GetLinkedObjectId(this.FieldStripOption);
        }
        /// <summary>
        /// Takes the text between the first "(" and the next ")", converts it to an IntPtr and
        /// wraps it as an ObjectId; when "(" is missing or at position 0 it gives ObjectId.Null.
        /// </summary>
        public static ObjectId GetLinkedObjectId(string sFieldCode)
        {
            int iPos = sFieldCode.IndexOf("(", 0);
            int iPos2 = sFieldCode.IndexOf(")", iPos + 1);
            if (iPos > 0 && iPos2 > iPos)
            {
                IntPtr ptr = su.String2IntPtr(sFieldCode.Substring(iPos + 1, iPos2 - iPos - 1));
                return new ObjectId(ptr);
            }
            return ObjectId.Null;
        }
        /// <summary>
        /// Finds a "%&lt;\_ObjId id&gt;%" token, puts the id into objId and returns the text after
        /// "&gt;%"; when there is no token past position 0 it gives ObjectId.Null and "".
        /// </summary>
        public static string FindObjectId(string text, out ObjectId objId)
        {
            int iPos = text.IndexOf("%<\\_ObjId ");
            if (iPos > 0)
            {
                int iStart = iPos + @"%<\_ObjId ".Length;
                string s1 = text.Substring(iStart);
                int iPos2 = s1.IndexOf(">%");
                string sId = s1.Remove(iPos2);
                objId =  new ObjectId(su.String2IntPtr(sId));
                return s1.Substring(iPos2 + ">%".Length);
            }
            objId = ObjectId.Null;
            return "";
        }

    }
    /// <summary>
    /// A block reference or definition with its attributes in pAtribList; entType records what kind
    /// of block was read and defaults to UnknownObject.
    /// </summary>
    public class CBlock : CEntity
    {
        public List<CAttrib> pAtribList = new List<CAttrib>();
        public string blockName;
        public bool isEmpty;

        public ObjectId blockDefId;
        public Scale3d scale;
        public Point3d pointOrigin;

        // Type/Source
        public EntType entType = EntType.UnknownObject;

        public CBlock(EntType eType) { entType = eType; }

        /// <summary>
        /// The flag is the numeric EntType written as text, so BlockFlag2EntType can read it back.
        /// </summary>
        public string GetBlockFlag() { return entType.GetHashCode().ToString(); }
        public static bool IsAecObject(string flag) { return false;  }
        public static EntType BlockFlag2EntType(string flag) {
            // Text that cannot be parsed falls back to UnknownObject.
            try { return (EntType)su.String2Int(flag); }
            catch { }
            return EntType.UnknownObject; }
    }
}
