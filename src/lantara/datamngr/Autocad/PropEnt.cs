/*
 * Collects block and attribute property edits as text fields, either from the properties dialog's
 * controls or from one grid row, then exposes each property as an Is... flag plus a typed getter.
 * Null, blank or dm.IsValueVar text marks a property as unset, while the point and the scale use
 * fixed sentinel values instead. The static half works the other way round. It reads CBlock and
 * CAttrib objects into string dictionaries, merging repeated keys so that differing values
 * collapse to dm.VAL_VARIOUS. It also converts colors and scales to and from text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using lantara.datamngr;

namespace lantara.datamngr.Autocad
{
  public class PropEnt
  {
    /// <summary>
    /// Color index as text. It stays null when Init finds no color, and the row constructor stores
    /// dm.VAL_VARIOUS when the row gives no color.
    /// </summary>
    private string 
        sColorIndex;
    /// <summary>
    /// The chosen color object. It may be null, for example when the color button's Tag holds
    /// something other than a Color.
    /// </summary>
    private Color 
      acadColor;
    /// <summary>
    /// Text forms of the text-entity properties. Each stays null unless Init or the row constructor
    /// fills it, and a null or blank value makes its Is... property false.
    /// </summary>
    private string 
      sLayer,
      sTextStyle,
      sThm,
      /// <summary>
      /// Vertical Text Justification, TextVerticalMode
      /// </summary>
      sTvm,
      /// <summary>
      /// Overall Text Justification, AttachmentPoint
      /// </summary>
      sJustify,
      sMirroredX,
      sMirroredY,
      sVisible,
      sOblique,
      sRotation,
      sThickness,
      sWidthFactor,
      sTextHeight;
    /// <summary>
    /// The row constructor fixes the attribute and block flags, and Init derives them from the
    /// dialog. bModifyByDef is set only by the constructor that takes bNoModifyByDef.
    /// </summary>
    private bool 
      bModifyBlock,
      bModifyAttribute,
      bModifyByDef;

    /// <summary>
    /// Tags of the attributes to change: the dialog's checked list from Init, or the single tag of
    /// the row in the row constructor.
    /// </summary>
    List<string> aAttributes;
    /// <summary>
    /// Sentinel value: IsPointLocation is false only while the point is exactly (0,0,-1), so a real
    /// origin of (0,0,0) still counts as set.
    /// </summary>
    Point3d pointLocation = new Point3d(0, 0, -1);
    /// <summary>
    /// Sentinel value: IsScale is false only while all three factors are 0.
    /// </summary>
    Scale3d scale = new Scale3d(0, 0, 0);
    /// <summary>
    /// Only the row constructor replaces this initial value; the other constructors leave it for
    /// IsTextString to judge.
    /// </summary>
    string sTextString = dm.VAL_VARIOUS;

    /// <summary>
    /// Текст, созданный автоматом
    /// </summary>
    public PropEnt(BlockPropertiesForm dlgProp, bool bNoModifyByDef)
    {
      Init(dlgProp);
      // Init leaves this flag false, and the argument is inverted here.
      bModifyByDef = !bNoModifyByDef;
    }

    /// <summary>
    /// Текст для записи свойств в _ATTDEF
    /// </summary>
    public PropEnt(BlockPropertiesForm dlgProp,DataGridViewRow dr)
    {
      // Unlike Init, this constructor keeps only this row's tag and never touches the location or
      // scale. Those fields keep their sentinels, so IsPointLocation and IsScale stay false.
      aAttributes = new List<string>();
      aAttributes.Add(dlgProp.GetValue(dr, "tag"));
      
      sTextString = dlgProp.GetValue(dr, "textstring");
      sVisible = dlgProp.GetValue(dr, "visible");
      acadColor =dlgProp.GetColor(dr);
      // A null color from the row is recorded as dm.VAL_VARIOUS instead of an index; otherwise
      // ColorToIndex supplies the number.
      if (acadColor == null)
      {
        sColorIndex = dm.VAL_VARIOUS;
      }
      else
      {
        sColorIndex = ColorToIndex(acadColor).ToString();
      }

      sLayer = dlgProp.GetValue(dr, "layer");

      sTextStyle = dlgProp.GetValue(dr, "textstyle");

      sTextHeight = dlgProp.GetValue(dr, "height");
      sThm = dlgProp.GetValue(dr, "horizontalmode");
      sTvm = dlgProp.GetValue(dr, "verticalmode");
      sJustify = dlgProp.GetValue(dr, "justify");
      sMirroredX = dlgProp.GetValue(dr, "ismirroredx");
      sMirroredY = dlgProp.GetValue(dr, "ismirroredy");
      sOblique = dlgProp.GetValue(dr, "oblique");
      sRotation = dlgProp.GetValue(dr, "rotation");
      sThickness = dlgProp.GetValue(dr, "thickness");
      sWidthFactor = dlgProp.GetValue(dr, "widthfactor");
      // A row always targets attribute properties, never the block itself.
      bModifyAttribute = true;
      bModifyBlock = false;

    }

    /// <summary>
    /// Текст для записи свойств только в блоки
    /// </summary>
    public PropEnt(BlockPropertiesForm dlgProp)
    {
      Init(dlgProp);
    }

    /// <summary>
    /// Получение, проверка и нормализация всех введённых пользователем данных
    /// </summary>
    void Init (BlockPropertiesForm dlgProp)
    {
      // точка позиционированиея
      if (!IsEmpty(dlgProp.tbLocationX) && !IsEmpty(dlgProp.tbLocationY))
      {
        // The Z text is appended even when it is blank; only X and Y must be non-empty. E.g. X
        // "10", Y "5" and Z "" give "10,5," for AsPoint.
        pointLocation = AsPoint(dlgProp.tbLocationX.Text
          + "," + dlgProp.tbLocationY.Text + "," + dlgProp.tbLocationZ.Text);
      }

      // маштаб
      if (!IsEmptyList(dlgProp.tbScale.Text,3)) 
        scale = AsScale(dlgProp.tbScale.Text);

      // слой объекта
      if (!IsEmpty(dlgProp.cbLayer))
      {
        sLayer = AsString(dlgProp.cbLayer);
      }

      // цвет объекта
      if (!IsEmpty(dlgProp.butColor))
      {
        // The button counts as set by its Text, but the color comes from its Tag. A Tag that is
        // not a Color gives null, ColorToIndex turns that into 0, and sColorIndex becomes "0"
        // instead of staying unset.
        acadColor = dlgProp.butColor.Tag as Color;
        sColorIndex = ColorToIndex(acadColor).ToString();
      }

      // пишется для текста
      if (!IsEmpty(dlgProp.cbTextStyle))
      {
        sTextStyle = AsString(dlgProp.cbTextStyle);
      }
      if (!IsEmpty(dlgProp.cbHorizontalMode))
      {
        // Horizontal Text Justification (justify left, right, center, or aligned), TextHorizontalMode
        sThm = AsString(dlgProp.cbHorizontalMode);
      }
      if (!IsEmpty(dlgProp.cbVerticalMode))
      {
        sTvm = AsString(dlgProp.cbVerticalMode);
      }
      if (!IsEmpty(dlgProp.cbJustify))
      {
        sJustify = AsString(dlgProp.cbJustify);
      }
      // The CheckBox overload of IsEmpty applies here, so only the indeterminate state leaves the
      // flag unset, and a checked or unchecked box is stored. The same holds for mirror Y and
      // visibility.
      if (!IsEmpty(dlgProp.chbMirrorX))
      {
        sMirroredX = AsCheckString(dlgProp.chbMirrorX);
      }
      if (!IsEmpty(dlgProp.chbMirrorY))
      {
        sMirroredY = AsCheckString(dlgProp.chbMirrorY);
      }
      if (!IsEmpty(dlgProp.chbVisible))
      {
        sVisible = AsCheckString(dlgProp.chbVisible);
      }
      if (!IsEmpty(dlgProp.tbOblique))
      {
        sOblique = AsString(dlgProp.tbOblique);
      }
      if (!IsEmpty(dlgProp.tbRotation))
      {
        sRotation = AsString(dlgProp.tbRotation);
      }
      if (!IsEmpty(dlgProp.tbThickness))
      {
        sThickness = AsString(dlgProp.tbThickness);
      }
      if (!IsEmpty(dlgProp.tbWidthFactor))
      {
        sWidthFactor = AsString(dlgProp.tbWidthFactor);
      }
      if (!IsEmpty(dlgProp.tbSize))
      {
        sTextHeight = AsString(dlgProp.tbSize);
      }

      // список меняемых атрибутов
      aAttributes = dlgProp.CheckedAttributes;
      // Any checked attribute turns on attribute modification, while the block flag comes
      // separately from the dialog.
      bModifyAttribute = aAttributes.Count>0;
      bModifyBlock = dlgProp.IsCheckedBlock;
    }

    /// <summary>
    /// Takes the first three entries that su.String2Array returns for the text and converts each
    /// with su.String2Double. Init feeds it text joined as "x,y,z".
    /// </summary>
    public static Point3d AsPoint(string sText)
    {
      string[] sXYZ = su.String2Array(sText, ",", 3);
      return new Point3d(
        su.String2Double(sXYZ[0]),
        su.String2Double(sXYZ[1]),
        su.String2Double(sXYZ[2]));
    }

    public static Scale3d AsScale(string sText)
    {
      string[] sXYZ = su.String2Array(sText, ",", 3);
      return new Scale3d(
        su.String2Double(sXYZ[0]),
        su.String2Double(sXYZ[1]),
        su.String2Double(sXYZ[2]));
    }

    public static double AsDouble(string c)
    {
      return su.String2Double(c);
    }

    public static int AsInt(string c)
    {
      return su.String2Int(c);
    }

    public static bool AsBool(string c)
    {
      return su.String2Bool(c);
    }

    /// <summary>
    /// An enum's GetHashCode returns its underlying integer, so Unchecked gives "0", Checked "1"
    /// and Indeterminate "2". The first two match the "0"/"1" form that AsString(bool) writes.
    /// </summary>
    public static string AsCheckString(CheckBox c)
    {
      return c.CheckState.GetHashCode().ToString();
    }

    public static string AsString(Control c)
    {
      return c.Text;
    }

    public static string AsString(bool b)
    {
      return b ? "1" : "0";
    }

    /// <summary>
    /// True when su.String2Array returns fewer than iLength entries. Init passes 3, so it takes a
    /// scale only when at least three parts come back.
    /// </summary>
    public static bool IsEmptyList(string s,int iLength)
    {
      return su.String2Array(s, ",", 1).Length < iLength;
    }

    /// <summary>
    /// Null, empty or whitespace-only text, and any text that dm.IsValueVar accepts, counts as
    /// unset; every text-based Is... property relies on this.
    /// </summary>
    public static bool IsEmpty(string s)
    {
      return string.IsNullOrEmpty(s) || s.Trim().Length == 0 || dm.IsValueVar(s);
    }

    /// <summary>
    /// A check box's Text is its caption, so for check boxes only the indeterminate state means
    /// unset.
    /// </summary>
    public static bool IsEmpty(CheckBox c)
    {
      return c.CheckState == CheckState.Indeterminate;
    }

    /// <summary>
    /// Judges a control by its Text, so a combo box or text box with blank text is unset.
    /// </summary>
    public static bool IsEmpty(Control c)
    {
      return IsEmpty(AsString(c));

    }

    public bool IsThickness
    {
      get { return !IsEmpty(sThickness); }
    }

    public bool IsTextHeight
    {
      get { return !IsEmpty(sTextHeight); }
    }

    public bool IsRotation
    {
      get { return !IsEmpty(sRotation); }
    }

    public bool IsOblique
    {
      get { return !IsEmpty(sOblique); }
    }

    public bool IsWidthFactor
    {
      get { return !IsEmpty(sWidthFactor); }
    }

    public bool IsScale
    {
      get
      {
        // One nonzero factor is enough, e.g. (0,0,1) counts as set.
        if 
          (scale.X != 0 || scale.Y != 0 || scale.Z != 0) return true;
        return false;
      }
    }

    public bool IsPointLocation
    {
      get
      {
        if
          (pointLocation.X != 0 || pointLocation.Y != 0  || pointLocation.Z != -1) return true;
        return false;
      }
    }


    public bool IsLayer
    {
      get { return !IsEmpty(sLayer); }
    }

    public bool IsVisible
    {
      get { return !IsEmpty(sVisible); }
    }

    public bool IsTextStyle
    {
      get { return !IsEmpty(sTextStyle); }
    }

    public bool IsJustify
    {
      get { return !IsEmpty(sJustify); }
    }

    public bool IsColor
    {
      get { return !IsEmpty(sColorIndex); }
    }

    public bool IsHorizontalMode
    {
      get { return !IsEmpty(sThm); }
    }

    public bool IsVerticalMode
    {
      get { return !IsEmpty(sTvm); }
    }

    public bool IsMirrorX
    {
      get { return !IsEmpty(sMirroredX); }
    }

    public bool IsMirrorY
    {
      get { return !IsEmpty(sMirroredY); }
    }

    public bool IsTextString
    {
      get
      {
        // Unlike the other Is... properties, this check does not go through IsEmpty; it uses the
        // two dm checks directly.
        if (dm.IsValueVar(sTextString) || dm.IsNonAttributeValue(sTextString))
          return false;
        return true;
      }
    }

    public string TextString
    {
      get { return sTextString; }
    }

    public string Layer
    {
      get { return sLayer; }
    }

    public int ColorIndex
    {
      get { return AsInt(sColorIndex); }
    }

    public Color Color
    {
      get { return acadColor; }
    }

    public string TextStyle
    {
      get { return sTextStyle; }
    }

    /// <summary>
    /// Enum.Parse ignores case but throws on a null or unmatched name, so callers should check
    /// IsJustify first to rule out null. The same holds for HorizontalMode and VerticalMode.
    /// </summary>
    public AttachmentPoint Justify
    {
      get
      {
        return (AttachmentPoint)
           Enum.Parse(typeof(AttachmentPoint), sJustify, true);
      }
    }

    public TextHorizontalMode HorizontalMode
    {
      get { return (TextHorizontalMode)Enum.Parse(typeof(TextHorizontalMode), sThm, true); }
    }

    public TextVerticalMode VerticalMode
    {
      get { return (TextVerticalMode)Enum.Parse(typeof(TextVerticalMode), sTvm, true); }
    }

    public bool MiroredInX
    {
      get { return AsBool(sMirroredX); }
    }

    public bool MiroredInY
    {
      get { return AsBool(sMirroredY); }
    }

    public bool Visible
    {
      get { return AsBool(sVisible); }
    }

    public double Thickness
    {
      get { return AsDouble(sThickness); }
    }

    public double TextHeight
    {
      get { return AsDouble(sTextHeight); }
    }

    public double Rotation
    {
      // Unlike Oblique, the parsed rotation passes through dm.AsRadians before it is returned.
      get { return dm.AsRadians(AsDouble(sRotation)); }
    }

    public double Oblique
    {
      get { return AsDouble(sOblique); }
    }

    public double WidthFactor
    {
      get { return AsDouble(sWidthFactor); }
    }

    public Scale3d Scale
    {
      get { return scale; }
    }

    public Point3d PointLocation
    {
      get { return pointLocation; }
    }

    public bool ModifyBlock
    {
      get { return bModifyBlock; }
    }

    public bool ModifyAttribute
    {
      get { return bModifyAttribute; }
    }

    public bool ModifyByDef
    {
      get { return bModifyByDef; }
    }

    public List<string> Attributes
    {
      get { return aAttributes; }
    }


    public bool ExistsAttribute(string sTag)
    {
      return su.ContainsList(Attributes, sTag);
    }

    #region Обратное преобразование одного в другое

    /// <summary>
    /// Reads c, or cIndex when c is empty; three entries are taken as red, green and blue.
    /// Otherwise the color comes from cIndex: 0 gives ByBlock, 256 gives ByLayer, and any other
    /// number an ACI color, e.g. "7" gives ACI 7. Any exception goes to gc.DebugMsg, and
    /// RGB(255,255,255) is returned.
    /// </summary>
    public static Color StringToColor(string cIndex,string c)
    {
      try
      {
        if (string.IsNullOrEmpty(c)) c = cIndex; // апелляция к колонке colorindex
        string[] sRGB = su.String2Array(c, ",", 1); // если разделитель запятая, то это RGB
        if (sRGB.Length == 3)
        {
          return Color.FromColor(System.Drawing.Color.FromArgb(
            su.String2Int(sRGB[0]),
            su.String2Int(sRGB[1]),
            su.String2Int(sRGB[2])));
        }
        else // иначе это ColorIndex
        {
          // This branch reads cIndex, not c, even when c was non-empty but did not yield three
          // entries.
          int iIndex = su.String2Int(cIndex);
          if (iIndex == 0)
            return Color.FromColorIndex(ColorMethod.ByBlock, 0);
          else if (iIndex == 256)
            return Color.FromColorIndex(ColorMethod.ByLayer, 256);
          else
            return Color.FromColorIndex(ColorMethod.ByAci, (short)iIndex);
        }
      }
      catch (Exception exc)
      {
        gc.DebugMsg("StringToColor "+exc.Message);
      }
      return Color.FromRgb(255,255,255);
    }

    /// <summary>
    /// Конвертация Цвета в число
    /// </summary>
    public static int ColorToIndex(Color c)
    {
      if (c == null) return 0; // вернуть ByBlock
      return c.ColorIndex;
    }

    public static string ColorToString(Color c)
    {
      if (c == null) return "";
      // ByBlock, ByLayer and ACI indexes 0 to 256 are written as a single number, which
      // StringToColor reads back only when it is passed as cIndex. Any other color is written as
      // "R,G,B", e.g. "12,34,56", which StringToColor reads back as RGB.
      if (c.IsByBlock || c.IsByLayer || (c.IsByAci && c.ColorIndex <= 256 && c.ColorIndex >= 0))
      { return c.ColorIndex.ToString(); }

      return c.Red.ToString() + "," + c.Green.ToString() + "," + c.Blue.ToString();
    }

    public static string ScaleToString(Scale3d scale)
    {
      return scale.X.ToString() +"," + scale.Y.ToString() + "," + scale.Z.ToString();
    }

    #endregion

    #region Считывание параметров атрибутов блока из Acad

    /// <summary>
    /// Merges one value per key. The first value is stored, an equal later value leaves it alone,
    /// and a different one replaces it with dm.VAL_VARIOUS, which then stays. E.g. layers "A","A"
    /// give "A", while "A","B","A" give dm.VAL_VARIOUS. Exceptions, such as one from a null key,
    /// are discarded so the remaining keys still get added.
    /// </summary>
    static void AddString(ref Dictionary<string, string> dic, string sKey, string sValue)
    {
      try
      {
        if (!dic.ContainsKey(sKey))
          dic.Add(sKey, sValue);
        else
        {
          if (!dic[sKey].Equals(sValue)) 
            dic[sKey] = dm.VAL_VARIOUS;
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Records the block's properties under fixed lowercase keys, with colors through
    /// ColorToString, scale through ScaleToString and visibility as "0"/"1". An exception while
    /// reading b goes to gc.DebugError, and the keys not yet added are skipped.
    /// </summary>
    static void Add(ref Dictionary<string, string> dic, CBlock b)
    {
      try
      {
        AddString(ref dic, "blockname", b.blockName);
        AddString(ref dic, "colorindex", b.colorIndex.ToString());
        AddString(ref dic, "color", ColorToString(b.color));
        AddString(ref dic, "layer", b.layer);
        AddString(ref dic, "layout", b.layout);
        AddString(ref dic, "pointx", b.pointOrigin.X.ToString());
        AddString(ref dic, "pointy", b.pointOrigin.Y.ToString());
        AddString(ref dic, "pointz", b.pointOrigin.Z.ToString());
        AddString(ref dic, "rotation", b.Rotation.ToString());
        AddString(ref dic, "scale", ScaleToString(b.scale));
        AddString(ref dic, "visible", AsString(b.visible));
      }
      catch (Exception exc)
      {
        gc.DebugError(exc, "Add CBlock");
      }
    }


    /// <summary>
    /// A null attribute or dictionary is ignored. These keys are the same names the row constructor
    /// reads through GetValue, such as "horizontalmode" and "widthfactor".
    /// </summary>
    static void Add(ref Dictionary<string, string> dic, CAttrib a)
    {
      if (a == null) return;
      if (dic==null)
      {
        gc.DebugMsg("dic == null  a.tag=" + a.tag);
        return;
      }
      try
      {
        AddString(ref dic, "colorindex", a.colorIndex.ToString());
        AddString(ref dic, "color", ColorToString(a.color));
        AddString(ref dic, "layer", a.layer);
        AddString(ref dic, "expres", a.expres);
        AddString(ref dic, "height", a.height.ToString());
        AddString(ref dic, "horizontalmode", a.horizontalMode.ToString());
        AddString(ref dic, "ismirroredx", AsString(a.isMirroredX));
        AddString(ref dic, "ismirroredy", AsString(a.isMirroredY));
        AddString(ref dic, "readonly", AsString(a.isReadOnly));
        AddString(ref dic, "justify", a.justify.ToString());
        AddString(ref dic, "layout", a.layout);
        AddString(ref dic, "mask", a.mask);
        AddString(ref dic, "oblique", a.oblique.ToString());
        AddString(ref dic, "prompt", a.prompt);
        AddString(ref dic, "rotation", a.Rotation.ToString());
        AddString(ref dic, "tag", a.tag);
        AddString(ref dic, "textstring", a.textString);
        AddString(ref dic, "textstyle", a.textStyle);
        AddString(ref dic, "thickness", a.thickness.ToString());
        AddString(ref dic, "verticalmode", a.verticalMode.ToString());
        AddString(ref dic, "visible", AsString(a.visible));
        AddString(ref dic, "widthfactor", a.widthFactor.ToString());
      }
      catch (Exception exc)
      {
        gc.DebugError(exc, "Add CAttrib");
      }
    }

    /// <summary>
    /// Параметры атрибутов из акада, по умолчанию
    /// </summary>
    /// <param name="blockList">список блоков</param>
    /// <returns></returns>
    public static Dictionary<string, Dictionary<string, string>> GetAttribValues(List<CBlock> blockList)
    {
      // Both dictionary levels compare keys ignoring case, so the tags "TAG" and "tag" share one
      // entry.
      Dictionary<string, Dictionary<string, string>>
        d_attr = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

      // A null or empty list gives an empty dictionary, not null.
      if (blockList == null || blockList.Count == 0)
        return d_attr;
      try
      {
        Dictionary<string, string> d_param;
        // Every attribute of every block merges into its tag's dictionary, so a property that
        // differs between attributes with the same tag becomes dm.VAL_VARIOUS. An exception ends
        // the loop and goes to gc.DebugError, and the tags collected so far are returned.
        foreach (CBlock b in blockList)
          foreach (CAttrib a in b.pAtribList)
          {
            if (!d_attr.ContainsKey(a.tag)) d_attr.Add(a.tag, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
            d_param = d_attr[a.tag];
            Add(ref d_param, a);
            d_attr[a.tag] = d_param;
          }
      }
      catch (Exception exc)
      {
        gc.DebugError(exc, "GetAttribValues");
      }
      return d_attr;
    }

    /// <summary>
    /// Параметры колонок атрибутов из акда, по умолчанию
    /// </summary>
    /// <param name="blockList">список блоков</param>
    /// <returns>Параметры колонок атрибутов из акда, по умолчанию</returns>
    public static Dictionary<string, Dictionary<string, string>> GetAttribDefValues(List<CBlock> blockList)
    {
      Dictionary<string, Dictionary<string, string>>
        d_attr = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase); 

      if (blockList == null || blockList.Count == 0)
        return d_attr;
      try
      {
        Dictionary<string, string> d_param;
        foreach (CBlock b in blockList)
          foreach (CAttrib a in b.pAtribList)
          {
            if (!d_attr.ContainsKey(a.tag)) d_attr.Add(a.tag, new Dictionary<string, string>());
            d_param = d_attr[a.tag];
            // Merges each attribute's definition instead of the attribute itself, and Add skips a
            // null definition.
            Add(ref d_param, a.definition);
            d_attr[a.tag] = d_param;
          }
      }
      catch (Exception exc)
      {
        gc.DebugError(exc, "GetAttribDefValues");
      }
      return d_attr;
    }

    /// <summary>
    /// Параметры блоков из акад, по умолчанию
    /// </summary>
    /// <param name="blockList">список блоков</param>
    /// <returns></returns>
    public static Dictionary<string, string> GetBlockValues(List<CBlock> blockList)
    {
      // All blocks merge into one flat dictionary, so a property that differs between blocks reads
      // as dm.VAL_VARIOUS. Add catches errors per block, so one failing block does not stop the
      // rest.
      Dictionary<string, string>
        d_param = new Dictionary<string, string>();

      if (blockList == null || blockList.Count == 0)
        return d_param;

      foreach (CBlock b in blockList)
        Add(ref d_param, b);
      return d_param;
    }

    #endregion

  }
}
