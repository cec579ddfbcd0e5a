/*
 * Moves data between AEC drawing objects and the program's CBlock and CAttrib records, in both
 * directions. The reading side (AecGeo2BlockObj, AecBlockRef2BlockObj, AecGeo2Properties) turns an
 * object into a CBlock. Its pAtribList holds property-set values keyed "SetName:PropName",
 * multi-view block attribute texts, and a group of type-specific fields chosen by the object's
 * class. The writing side (SetAecProperty, SetAecValues) takes values from a string map or from a
 * PropEnt list. It pushes them into block attributes, space and zone names, and property sets,
 * using the same key form so that edited values find their property again. Both sides can follow
 * an object's anchor one level to the objects it references, and both check a property's list
 * definition through AecGetAllowedValues.
 */
using Autodesk.Aec.ApplicationServices;
using Autodesk.Aec.Arch.DatabaseServices;
using Autodesk.Aec.Building.DatabaseServices;
using Autodesk.Aec.DatabaseServices;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using lantara.datamngr.Autocad;
using System;
using System.Collections.Generic;
using System.Data;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using BlockReference = Autodesk.Aec.DatabaseServices.BlockReference;
using DataType = Autodesk.Aec.PropertyData.DataType;

namespace lantara.datamngr.Aec
{
    /// <summary>
    /// Every member is static except the private TestDictionaryListDefinition. The helpers share no
    /// state, so each call depends only on its arguments and the drawing database reached through
    /// them.
    /// </summary>
    internal class AecUtil
    {
        /// <summary>
        /// Logs each list definition with its item names, as a diagnostic aid. A failure on one
        /// list is logged and the loop moves to the next.
        /// </summary>
        private void TestDictionaryListDefinition()
        {
            gc.DebugMsg("  --- TEST DictionaryListDefinition ---------- ");
            // The dictionary is built over the current database, so only lists defined in that
            // drawing are shown, not those of a drawing an entity may belong to.
            DictionaryListDefinition dld = new DictionaryListDefinition(acad.CurrentDB);
            if (dld != null)
            {
                gc.DebugMsg("  dld = " + dld.DisplayName);
                using (Transaction transaction = acad.CurrentDB.TransactionManager.StartTransaction())
                {
                    // Records yields ids of every entry in the dictionary. The as-cast below skips
                    // any entry that does not open as a ListDefinition instead of throwing.
                    foreach (ObjectId listDef in dld.Records)
                    {
                        var ld = transaction.GetObject(listDef, OpenMode.ForRead) as ListDefinition;
                        if (ld == null)
                            continue;
                        try
                        {
                            gc.DebugMsg(ld.Name);
                            gc.DebugMsg(" ID:" + ld.Id.ToString() + "  ld.ObjectId:" + ld.ObjectId.ToString() + "  ld.OwnerId:" + ld.OwnerId.ToString());
                            // Item names come from ObjectIdsToStrings. That call returns null both
                            // for a list with no items and for a list containing an id that cannot
                            // be cast to ListItem, so those two cases reach su.Array2String the
                            // same way.
                            gc.DebugMsg(su.Array2String(lantara.datamngr.Aec.AecUtil.ObjectIdsToStrings(transaction, ld.GetListItems()), ","));
                        }
                        catch (Exception exc)
                        {
                            gc.DebugMsg(" ldERROR" + exc.Message);
                            // The continue only skips to the next definition. The transaction is
                            // still disposed when the loop ends.
                            continue;
                        }
                    }
                }
            }
            gc.DebugMsg("  --- END TEST DictionaryListDefinition ---------- ");
        }
        /// <summary>
        /// Writes map or PropEnt values into the attributes of every view instance of a multi-view
        /// block. Returns false for a null reference, for a reference that is not a multi-view
        /// block, and for one with no view instances.
        /// </summary>
        public static bool SetAecValues(BlockReference pBlkRef, Dictionary<string, string> mapValues, List<PropEnt> propEnts)
        {
            // Declared up front and assigned once per matched attribute, so each attribute's
            // upgrade result is checked on its own and never carries over to the next.
            bool isUpgradeOpen2;
            if (pBlkRef == null)
            {
                gc.DebugMsg(" SetAecValues !pBlkRef  ");
                return false;
            }
            // A null map is shown as a count of 0 here. The method still goes on, because propEnts
            // alone can drive the writes.
            gc.DebugMsg("SetAecValues " + ((Entity)pBlkRef).BlockName + " mapValues=" + (mapValues != null ? mapValues.Count.ToString() : "0"));
            // The as-cast turns any non-multi-view reference into null. A plain AEC block
            // reference therefore returns false before any attribute is looked at.
            MultiViewBlockReference mvBlkRef = pBlkRef as MultiViewBlockReference;
            if (mvBlkRef == null || mvBlkRef.ViewInstances.Count == 0)
            {
                gc.DebugMsg(" mvBlkRef == null || mvBlkRef.ViewInstances.Count == 0 ");
                return false;
            }
            gc.DebugMsg(" mvBlkRef.ViewInstances =" + mvBlkRef.ViewInstances.Count.ToString());
            // numFound counts attributes whose tag or prompt matched a map key. numChanged counts
            // attributes actually written. Only the map branch raises numFound, so a call driven
            // by propEnts returns false even after it has written attributes, although numChanged
            // still triggers the graphics update below.
            int numFound = 0;
            int numChanged = 0;
            // Every view instance is visited, not only the first. The same tag appearing in
            // several views is therefore written in each of them, and each match adds to numFound.
            foreach (MultiViewBlockViewInstance blkViewIns in mvBlkRef.ViewInstances)
            {
                if (blkViewIns == null)
                    continue;
                bool bVInsert = false;
                gc.DebugMsg(" blkViewIns AttributeReferences=" + blkViewIns.AttributeReferences.Count.ToString());
                // bVInsert is reset per view instance above, so the layout refresh later is
                // requested only for the instances that were written to.
                foreach (MultiViewBlockAttributeReference mvBlkAtt in blkViewIns.AttributeReferences)
                {
                    AttributeReference acadAtt = mvBlkAtt.Attribute;
                    if (acadAtt == null)
                    {
                        gc.DebugMsg(" MVblock !acadAtt " + mvBlkAtt.Description);
                    }
                    else if (propEnts != null)
                    {
                        // When propEnts is non-null it takes precedence, and mapValues is not
                        // consulted for any attribute. The whole list is handed to
                        // acadUtil.SetAttributeProperties for each attribute, and the attribute
                        // counts as changed whatever that call does with it.
                        acadUtil.SetAttributeProperties(mvBlkAtt.Attribute, propEnts);
                        bVInsert = true;
                        numChanged += 1;
                        // NeedsUpdate marks this one attribute reference. The per-instance refresh
                        // below is what makes the view instance rebuild its attributes.
                        mvBlkAtt.NeedsUpdate = true;
                    }
                    else if (mapValues != null)
                    {
                        string fndKey;
                        // The attribute tag is matched first, then the prompt. If both are keys in
                        // the map, the tag's value wins.
                        if (mapValues.ContainsKey(acadAtt.Tag))
                        {
                            // Example: with map {"ROOM":"101"} and an attribute tagged ROOM,
                            // fndKey is "ROOM". Whether "room" would also match depends on the
                            // map's comparer; the single-value SetAecProperty overload builds one
                            // that ignores case.
                            fndKey = acadAtt.Tag;
                        }
                        else
                        {
                            if (!mapValues.ContainsKey(mvBlkAtt.Prompt))
                            {
                                // An attribute whose tag and prompt are both absent from the map
                                // is left untouched and does not count as found.
                                continue;
                            }
                            fndKey = mvBlkAtt.Prompt;
                        }
                        // The value is read through fndKey, so the read-back below writes to the
                        // same entry that supplied it.
                        string tagValue = mapValues[fndKey];
                        // Counted before the write is attempted. A key that matches but whose
                        // upgrade fails or throws still makes the method return true.
                        numFound += 1;
                        try
                        {
                            // The attribute must be opened for write before its text changes. If
                            // the upgrade fails, the key still counts as found, but nothing is
                            // changed.
                            isUpgradeOpen2 = acad.UpgradeOpen(mvBlkAtt.Attribute);
                            // Values recognised by dm.IsValueVar are not written to the attribute,
                            // so the drawing keeps its current text for them.
                            if (isUpgradeOpen2 && !dm.IsValueVar(tagValue))
                            {
                                mvBlkAtt.Attribute.TextString = tagValue;
                                // The stored text is read back into the map so that the caller
                                // sees the value the attribute actually holds after assignment.
                                mapValues[fndKey] = mvBlkAtt.Attribute.TextString;
                                bVInsert = true;
                                mvBlkAtt.NeedsUpdate = true;
                                numChanged += 1;
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception on one attribute is caught here so the remaining
                            // attributes and view instances are still processed.
                            gc.DebugErrorLog(ex, "SetAecValues Exception1 ");
                        }
                    }
                }
                if (bVInsert)
                {
                    // Each view instance that had at least one attribute changed is flagged so
                    // that its attribute layout is refreshed.
                    blkViewIns.NeedsAttributeUpdateFullCheckIncludeWidth(false);
                }
            }
            if (numChanged > 0)
            {
                // Graphics are marked modified only when something changed, which avoids a
                // needless regen of untouched blocks.
                mvBlkRef.RecordGraphicsModified(true);
            }
            // Both counts are reported for the whole reference across all view instances.
            gc.DebugMsg("  iFound:" + numFound.ToString() + "  iChanged:" + numChanged.ToString());
            // The return value means at least one map key matched an attribute, even if no
            // attribute text was actually changed.
            return numFound > 0;
        }
        /// <summary>
        /// Returns the names of list items. Returns null for a null or empty collection, or on any
        /// failure, so that null means "no restriction" to callers. A single bad id therefore
        /// discards the whole list.
        /// </summary>
        public static List<object> ObjectIdsToStrings(Transaction tr, ObjectIdCollection col)
        {
            // An empty collection gives null, not an empty list, so a list definition with no
            // items means no restriction to every caller that tests for null.
            if (col == null || col.Count == 0)
                return null;
            try
            {
                // The list is typed as object so that callers can copy it into
                // CAttrib.allowedValues with ToArray. Contains on it still compares text by value,
                // because string overrides Equals.
                List<object> list = new List<object>();
                foreach (ObjectId id in col)
                {
                    // The direct cast throws for any id that is not a ListItem. The catch below
                    // then returns null for the whole collection, so one foreign id lifts the
                    // restriction entirely.
                    var li = (ListItem)tr.GetObject(id, OpenMode.ForRead);
                    if (li != null)
                    {
                        list.Add(li.Name);
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                gc.DebugMsg("ObjectIdsToStrings " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// A zero scale is rejected. Any other value, including a negative one, is applied
        /// uniformly to all three axes.
        /// </summary>
        public static bool SetScale(BlockReference pRef, double dScale)
        {
            // A reference with no database has not been added to a drawing, so it is rejected
            // together with null and a zero scale.
            if (pRef == null || pRef.Database == null || dScale == 0.0)
            {
                return false;
            }
            try
            {
                // Scale3d built from one value uses it for X, Y and Z. For example, dScale 0.5
                // gives (0.5, 0.5, 0.5), and -1 gives (-1, -1, -1).
                pRef.Scale = new Scale3d(dScale);
                return true;
            }
            catch (Exception exc)
            {
                // A failing assignment is reported with the requested scale, and the method falls
                // through to return false.
                gc.DebugError(exc, "SetScale(" + dScale.ToString() + ")");
            }
            return false;
        }
        /// <summary>
        /// Writes values to an AEC object's own attributes, its name (for spaces and zones), and
        /// its property sets. Optionally it also writes them to the objects its anchor references.
        /// The entity must be upgradeable to write, or nothing is done.
        /// </summary>
        public static bool SetAecProperty(Entity pGeo, bool bOpenAnchor, Dictionary<string, string> mapValues, List<PropEnt> propEnts)
        {
            if (pGeo == null)
            {
                gc.DebugMsg("  SetAecProperty (pGeo == null) ");
                return false;
            }
            // The entity is upgraded before any write. If that fails, nothing is written, not even
            // to objects its anchor references, and the method returns false.
            bool isUpgradeOpen1 = acad.UpgradeOpen(pGeo);
            if (!isUpgradeOpen1)
            {
                gc.DebugMsg("  SetAecProperty (!UpgradeOpen) ");
                return false;
            }
            bool bRet = false;
            // Multi-view block attributes are written first. Their result seeds bRet, and the
            // method still goes on to the rename and property-set steps for the same reference.
            if (su.EqualsType(pGeo, typeof(BlockReference)))
            {
                bRet = SetAecValues(pGeo as BlockReference, mapValues, propEnts);
            }
            Database database = pGeo.Database;
            // The handle is only used in the log line below.
            long handel = acad.Entity2Handle(pGeo);
            gc.DebugMsg("============ SetAecProperty(" + pGeo.ToString() + ") HG:" + handel.ToString() + " OpenAnchor:" + bOpenAnchor.ToString() + " pGeo.IsModified=" + pGeo.IsModified.ToString());
            // This empty collection is replaced by the GetPropertySets result below, before it is
            // ever read.
            ObjectIdCollection propSetIds = new ObjectIdCollection();
            // This first transaction covers only the space or zone rename. It is committed even
            // when the rename threw, so earlier changes made under it are kept.
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                try
                {
                    // Only spaces and zones are renamed here. For every other type a "name" key
                    // can only reach a property or an attribute with that name.
                    if (su.EqualsType(pGeo, typeof(Space)))
                    {
                        Space sp = pGeo as Space;
                        // Spaces and zones accept a "name" key that renames the object itself
                        // instead of writing a property. This lookup uses the dictionary's
                        // comparer, so the single-value overload matches it case-insensitively.
                        if (mapValues.ContainsKey("name") && acad.UpgradeOpen(sp))
                        {
                            // The value is written as given. No list or format check applies to
                            // the object name.
                            sp.Name = mapValues["name"];
                            bRet = true;
                        }
                    }
                    else if (su.EqualsType(pGeo, typeof(Zone)))
                    {
                        Zone zn = pGeo as Zone;
                        if (mapValues.ContainsKey("name") && acad.UpgradeOpen(zn))
                        {
                            zn.Name = mapValues["name"];
                            bRet = true;
                        }
                    }
                }
                catch (Exception exc)
                {
                    gc.DebugError(exc, "SetAecProperty X");
                }
                tr.Commit();
            }
            // Property sets are looked up on the entity itself, not on its block definition. This
            // differs from the reading side, which can switch to sets found through the block
            // path.
            propSetIds = PropertyDataServices.GetPropertySets(pGeo);
            if (propSetIds == null)
            {
                gc.DebugMsg(" propSetIds == null ");
                return bRet;
            }
            // With no property sets, the method still continues when bOpenAnchor is set, so that
            // objects referenced by the anchor can receive the values.
            if (propSetIds.Count == 0 && !bOpenAnchor)
            {
                gc.DebugMsg(" propSetIds == 0 ");
                return bRet;
            }
            // The definitions dictionary resolves each set's definition name to an id, giving
            // access to the set's list of property definitions.
            DictionaryPropertySetDefinitions dpsDef = new DictionaryPropertySetDefinitions(database);
            if (dpsDef == null)
            {
                gc.DebugMsg(" DictionaryPropertySetDefinitions dpsDef == null ");
                return bRet;
            }
            ObjectId defId;
            PropertySet propSet = null;
            PropertySetDefinition propSetDef = null;
            // As in SetAecValues, numFound counts properties that received a value and numChanged
            // counts properties actually written. Here, though, bRet is driven by successful
            // writes rather than by numFound.
            int numFound = 0;
            int numChanged = 0;
            gc.DebugMsg(" propSetIds.length()=" + propSetIds.Count.ToString());
            // One transaction covers all property writes and, when bOpenAnchor is set, the
            // recursive calls for referenced objects. A failure anywhere inside is caught at the
            // end, and whatever was written before it is still committed.
            using (Transaction trans = database.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (ObjectId psId in propSetIds)
                    {
                        // Property sets are opened for write up front because values are assigned
                        // in this same transaction.
                        propSet = trans.GetObject(psId, OpenMode.ForWrite) as PropertySet;
                        if (propSet == null)
                        {
                            gc.DebugMsg(" propSet == null");
                            continue;
                        }
                        // A set whose definition name is not in the dictionary returns an invalid
                        // id and is skipped without a message.
                        defId = dpsDef.GetAt(propSet.PropertySetDefinitionName);
                        if (!defId.IsValid)
                        {
                            continue;
                        }
                        // The definition is only read, because only the property set's values
                        // change.
                        propSetDef = trans.GetObject(defId, OpenMode.ForRead) as PropertySetDefinition;
                        if (propSetDef == null)
                        {
                            gc.DebugMsg("  propSetDef == null ");
                            continue;
                        }
                        gc.DebugMsg(" propSet = " + propSet.PropertySetDefinitionName + "   iNumProps= " + propSetDef.Definitions.Count.ToString() + " mapValues=" + ((mapValues == null) ? "null" : mapValues.Count.ToString()) + "  propSet.IsWriteEnabled=" + propSet.IsWriteEnabled.ToString());
                        // Each property definition is handled on its own, and every path that
                        // skips or fails moves on to the next property rather than leaving the
                        // set.
                        foreach (PropertyDefinition propDef in propSetDef.Definitions)
                        {
                            if (propDef == null)
                            { continue; }
                            // Values can be addressed either as "SetName:PropName" or as the bare
                            // property name. The qualified key is tried first, so it wins when
                            // both are present.
                            string strKey = propSet.PropertySetDefinitionName + ":" + propDef.Name;
                            // tagValue stays null when no source supplies the property, and such
                            // properties are skipped without counting as found.
                            string tagValue = null;
                            if (propEnts != null)
                            {
                                // Only the first matching PropEnt that carries text supplies the
                                // value. Later matches are ignored.
                                foreach (PropEnt en in propEnts)
                                {
                                    // Both key forms are accepted for each PropEnt. A PropEnt that
                                    // names the property but has no text is passed over, and the
                                    // search goes on to the next PropEnt.
                                    if (en.ExistsAttribute(strKey) || en.ExistsAttribute(propDef.Name))
                                    {
                                        if (en.IsTextString)
                                        {
                                            tagValue = en.TextString;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (mapValues != null)
                            {
                                // Example: for set "RoomObjects" and property "Number", a map
                                // holding both "RoomObjects:Number"="12" and "Number"="7" writes
                                // 12. A map with only "Number"="7" writes 7 to a property named
                                // Number in every set that has one.
                                if (mapValues.ContainsKey(strKey))
                                {
                                    tagValue = mapValues[strKey];
                                }
                                else if (mapValues.ContainsKey(propDef.Name))
                                {
                                    tagValue = mapValues[propDef.Name];
                                }
                            }
                            if (tagValue == null)
                            {
                                continue;
                            }
                            // A value counts as found before the editability, list and upgrade
                            // checks, so numFound can exceed numChanged.
                            numFound += 1;
                            if (propDef.DataType == DataType.AutoIncrement || propDef.DataType == DataType.AlphaIncrement ||
                                propDef.DataType == DataType.Graphic || propDef.Automatic || !propSetDef.IsWriteable)
                            {
                                gc.DebugMsg(strKey + " is not Editable ");
                            }
                            // The allowed-value list is read in the current transaction, from the
                            // definition's list items. A null result means the property is
                            // unrestricted.
                            List<object> allowedValues = AecGetAllowedValues(trans, propDef);
                            // When the property has a list definition, only values that appear in
                            // that list are written. The comparison is exact and case-sensitive
                            // against the list item names.
                            if (allowedValues != null && !allowedValues.Contains(tagValue))
                            {
                                gc.DebugMsg(strKey + "=" + tagValue + " is not Allowed value ");
                                // A rejected value leaves the property unchanged and does not
                                // clear bRet.
                                continue;
                            }
                            gc.DebugMsg(" pred UpgradeOpen " + strKey + " = " + tagValue);
                            try
                            {
                                // The set was opened ForWrite above; this upgrade is a further
                                // check, and a false result skips only this property.
                                isUpgradeOpen1 = acad.UpgradeOpen(propSet);
                                if (!isUpgradeOpen1)
                                {
                                    gc.DebugMsg(" !UpgradeOpen " + strKey + " = " + tagValue);
                                    continue;
                                }
                                // Stripping works on a copy, so tagValue keeps the caller's text
                                // for the log line below and for recursive calls.
                                string value = tagValue;
                                PropertyDataFormat format;
                                try
                                {
                                    // Prefix and suffix come from the property's data format.
                                    // Replace removes every occurrence, not just the leading or
                                    // trailing one. For example, prefix "A-" turns "A-12" into
                                    // "12", which then counts as numeric.
                                    format = trans.GetObject(propDef.FormatId, OpenMode.ForRead) as PropertyDataFormat;
                                    if (format != null)
                                    {
                                        if (!string.IsNullOrEmpty(format.Prefix))
                                        {
                                            value = value.Replace(format.Prefix, "");
                                        }
                                        if (!string.IsNullOrEmpty(format.Suffix))
                                        {
                                            value = value.Replace(format.Suffix, "");
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                // The numeric test is made on the stripped text, so a decorated
                                // number can still be stored as a number.
                                bool isNumeric = su.IsNumeric(value);
                                gc.DebugMsg(" pred propSet.SetAt " + value + " isNumeric=" + isNumeric.ToString() + " propDef.DataType=" + propDef.DataType.ToString());
                                // Numeric text is converted to the property's declared type.
                                // Anything that is non-numeric, or of another type, is stored as a
                                // string.
                                if (isNumeric && (propDef.DataType == DataType.Integer || propDef.DataType == DataType.AutoIncrement))
                                {
                                    propSet.SetAt(propDef.Id, su.String2Int(value));
                                }
                                else if (isNumeric && propDef.DataType == DataType.Real)
                                {
                                    propSet.SetAt(propDef.Id, su.String2Double(value));
                                }
                                else if (isNumeric && propDef.DataType == DataType.TrueFalse)
                                {
                                    propSet.SetAt(propDef.Id, su.String2Bool(value));
                                }
                                else
                                {
                                    // Text, list, and every other type are stored as the stripped
                                    // string. A non-numeric value bound for a numeric property is
                                    // also passed as a string, and SetAt decides what happens.
                                    propSet.SetAt(propDef.Id, value);
                                }
                                try
                                {
                                    gc.DebugMsg(" pred UpdateReferencingAttributes ");
                                    isUpgradeOpen1 = acad.UpgradeOpen(propSet);
                                    if (isUpgradeOpen1)
                                    {
                                        // Attributes that display this property are refreshed so
                                        // that the drawing shows the new value without a regen.
                                        propSet.UpdateReferencingAttributes();
                                    }
                                    gc.DebugMsg(" pred RecordGraphicsModified ");
                                    // The entity is upgraded again for every written property. A
                                    // failure here only skips the graphics flag and does not undo
                                    // the value already set.
                                    isUpgradeOpen1 = acad.UpgradeOpen(pGeo);
                                    if (isUpgradeOpen1)
                                    {
                                        pGeo.RecordGraphicsModified(true);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    gc.DebugErrorLog(exc, "SetAecProperty UpdateReferencingAttributes: ");
                                }
                                // Reached only after SetAt succeeded. A failure in the refresh
                                // block above is caught there and still counts as a change.
                                numChanged += 1;
                                bRet = true;
                                gc.DebugMsg(" CHANGED " + strKey + " = " + tagValue);
                            }
                            catch (Exception exc)
                            {
                                gc.DebugMsg(" Exception propSet.SetAt: " + exc.Message);
                                // A failure on one property clears the overall result, but the
                                // loop continues with the next property. A later successful write
                                // sets the result back to true.
                                bRet = false;
                                continue;
                            }
                        }
                    }
                    // Without anchor following, the counts are logged and the transaction is
                    // committed here. The anchor section below only runs when bOpenAnchor is true.
                    if (!bOpenAnchor)
                    {
                        gc.DebugMsg("  iFound:" + numFound.ToString() + "  iChanged:" + numChanged.ToString());
                        trans.Commit();
                        return bRet;
                    }

                    // Anchors are looked up only when the entity is a Geo. Other entities reach
                    // the commit with only their own property sets written.
                    Anchor anchor = null;
                    Geo geo = pGeo as Geo;
                    if (geo != null)
                    {
                        if (geo.AnchorId.IsValid)
                        {
                            anchor = trans.GetObject(geo.AnchorId, OpenMode.ForRead) as Anchor;
                        }
                    }
                    if (anchor != null)
                    {
                        // Only anchors of type AnchorToReference list objects to follow. Any other
                        // anchor kind ends the anchor step without writes.
                        AnchorToReference anchTac = anchor as AnchorToReference;
                        if (anchTac != null)
                        {
                            RelationType rType = RelationType.Undefined;
                            int refObjCount = anchTac.ReferenceObjectCount;
                            gc.DebugMsg(" Anchor referenceObjectCount=" + refObjCount.ToString());
                            Geo refGeo = null;
                            for (int i = 0; i < refObjCount; i++)
                            {
                                // GetReferenceObjectAt returns each referenced id and fills rType
                                // by reference. Invalid ids are skipped.
                                ObjectId objId = anchTac.GetReferenceObjectAt(i, ref rType);
                                if (objId.IsValid)
                                {
                                    // The referenced object is opened ForRead. The recursive call
                                    // upgrades it itself through acad.UpgradeOpen and returns
                                    // false if that fails.
                                    refGeo = trans.GetObject(objId, OpenMode.ForRead) as Geo;
                                    if (refGeo != null)
                                    {
                                        // Referenced objects get the same values through a
                                        // recursive call with anchor following turned off. This
                                        // keeps the recursion to a single level, and any success
                                        // on a referenced object makes the whole call succeed.
                                        bRet |= lantara.datamngr.Aec.AecUtil.SetAecProperty(refGeo, false, mapValues, propEnts);
                                        // The object is disposed once its recursive call has
                                        // finished.
                                        refGeo.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    gc.DebugError(exc, "SetAecProperty");
                }
                // Reached on the anchor path, including after an exception inside the try, so
                // partial writes are committed here.
                trans.Commit();
            }
            gc.DebugMsg(" SetAecProperty bRet= " + bRet.ToString() + " iChanged=" + numChanged.ToString() + " pGeo.IsModified=" + pGeo.IsModified.ToString());
            if (!bRet)
                return false;
            return true;
        }
        /// <summary>
        /// This is a single-value convenience wrapper. The map is case-insensitive, anchors are
        /// followed, and the value is passed by ref so the caller receives any text the attribute
        /// normalised it to.
        /// </summary>
        public static bool SetAecProperty(Entity pGeo, string strPropertyName, ref string strPropertyValue)
        {
            // The map ignores case, so a property named "Name" or an attribute tagged "ROOM" is
            // matched by "name" or "room" throughout the writes it drives.
            Dictionary<string, string> sMapValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // The value is stored under the caller's spelling, which the read-back below uses
            // again.
            sMapValues.Add(strPropertyName, strPropertyValue);
            // With propEnts null, every write in the called method takes the map path. Passing
            // true also sends the value to objects referenced by the entity's anchor.
            bool v = lantara.datamngr.Aec.AecUtil.SetAecProperty(pGeo, true, sMapValues, null);
            // The value is read back because SetAecValues may replace the map entry with the
            // attribute's stored text.
            strPropertyValue = sMapValues[strPropertyName];
            return v;
        }
        /// <summary>
        /// Copies the common geometry and display data. The layer name is read only when the layer
        /// id is valid.
        /// </summary>
        private static CBlock CreateCBlock(Transaction trans, Geo pGeo)
        {
            // The block is tagged EntType.AecObject. Both AecGeo2BlockObj and AecBlockRef2BlockObj
            // start from this record and then add their own fields.
            CBlock block = new CBlock(EntType.AecObject);
            // DisplayName is a starting value; AecBlockRef2BlockObj overwrites blockName with the
            // multi-view definition name.
            block.blockName = pGeo.DisplayName;
            block.handle = acad.Entity2Handle(pGeo);
            block.objectId = pGeo.ObjectId;
            block.database = pGeo.Database;
            // The layout name is resolved by acadUtil.GetLayoutName inside the caller's
            // transaction.
            block.layout = acadUtil.GetLayoutName(trans, pGeo);
            block.colorIndex = pGeo.ColorIndex;
            block.color = pGeo.Color;
            if (pGeo.LayerId.IsValid)
                block.layer = pGeo.Layer;
            // Location and Rotation are copied as the entity reports them, with no conversion.
            block.pointOrigin = pGeo.Location;
            block.RotationRad = pGeo.Rotation;
            block.visible = pGeo.Visible;
            return block;
        }
        /// <summary>
        /// Collects only property-set values, plus anchored objects' values, and appends them to
        /// the caller's list without removing duplicates.
        /// </summary>
        public static bool GetEntityProperties(Entity pEnt, ref List<CAttrib> attribList)
        {
            gc.DebugMsg(" GetEntityProperties ");
            if (pEnt == null || pEnt.Database == null)
            {
                return false;
            }
            try
            {
                gc.DebugMsg(" pred AecGeo2Properties ");
                // The CBlock serves only as a container for pAtribList; its other fields stay at
                // whatever the constructor sets.
                CBlock b = new CBlock(EntType.Entity);
                // Anchor following is on, and the result of AecGeo2Properties is not checked. True
                // is therefore returned whenever no exception escapes, even when no property was
                // read.
                AecGeo2Properties(pEnt, ref b, true);
                foreach (CAttrib att in b.pAtribList)
                {
                    // Entries are appended to the caller's list without checking for tags it
                    // already holds. A null attribList throws here, and the catch turns that into
                    // false.
                    attribList.Add(att);
                }
                return true;
            }
            catch (Exception exc)
            {
                gc.DebugError(exc, "GetGeoAtt");
            }
            return false;
        }
        /// <summary>
        /// Reads everything under the "*" name filter with attributes enabled. Results are appended
        /// to the caller's list.
        /// </summary>
        public static bool GetGeoAtt(Transaction trans, Geo pGeo, ref List<CAttrib> attribList)
        {
            if (pGeo == null || pGeo.Database == null)
            {
                return false;
            }
            try
            {
                // The "*" filter is handed to acadUtil.TrebaCitat with the object's name.
                // ReadAtrib is switched on so that the attribute and property steps run.
                CScanDbInfo scanInfo=new CScanDbInfo("*");
                scanInfo.ReadAtrib = true;
                // A null block, from a name the filter rejects or from a block reference that
                // yields no attributes, leads to a false return.
                CBlock block = AecGeo2BlockObj(trans, pGeo, scanInfo);
                if (block != null)
                {
                    foreach (CAttrib att in block.pAtribList)
                    {
                        attribList.Add(att);
                    }
                    return true;
                }
            }
            catch (Exception exc)
            {
                gc.DebugError(exc, "GetGeoAtt");
            }
            return false;
        }
        /// <summary>
        /// Builds a CBlock for an AEC object. Block references are delegated to
        /// AecBlockRef2BlockObj. Returns null when the name filter rejects the object, and
        /// otherwise the block, even if reading attributes failed partway.
        /// </summary>
        public static CBlock AecGeo2BlockObj(Transaction trans, Geo pGeo, CScanDbInfo pScanDbInfo)
        {
            // Both the object and a transaction are needed, since CreateCBlock and
            // AecBlockRef2BlockObj read other objects through the transaction.
            if (pGeo == null || trans == null)
            {
                gc.DebugMsg("!!!AecGeo2BlockObj !pBRef");
                return null;
            }
            if (pGeo.Database == null)
            {
                gc.DebugMsg("!!!AecGeo2BlockObj pBRef.BlockTableRecord == null || pBRef.Database == null ");
                return null;
            }
            // Block references are routed before the name filter, so they are filtered by their
            // multi-view definition name rather than by DisplayName.
            if (su.EqualsType(pGeo, typeof(BlockReference)))
            {
                return AecBlockRef2BlockObj(trans, (pGeo as BlockReference), pScanDbInfo);
            }

            Database database = pGeo.Database;
            string entName = pGeo.DisplayName;
            gc.DebugMsg("AecGeo2BlockObj " + pGeo.DisplayName);
            // When acadUtil.TrebaCitat returns false for the display name, the object is skipped
            // and the caller gets null.
            if (!acadUtil.TrebaCitat(entName, pScanDbInfo))
            {
                return null;
            }
            CBlock block = CreateCBlock(trans, pGeo);
            gc.DebugMsg(" AecGeo2BlockObj readAtrib=" + pScanDbInfo.ReadAtrib.ToString() + "  ReadAllProperties=" + pScanDbInfo.ReadAllProperties.ToString());
            // When both full properties and attribute definitions are requested, only the basic
            // block data is returned, with no attributes.
            if (pScanDbInfo.ReadAllProperties && pScanDbInfo.ReadAttDefinition)
            {
                return block;
            }
            try
            {
                // Without ReadAtrib, the caller gets only the geometry and display data copied by
                // CreateCBlock.
                if (!pScanDbInfo.ReadAtrib)
                {
                    return block;
                }
                gc.DebugMsg("AecGeo2BlockObj " + entName + " type=" + pGeo.GetType().ToString()); ;
                // Property sets are read first. Type-specific values added afterwards are skipped
                // whenever a property with the same key already exists.
                AecGeo2Properties(pGeo, ref block, true);
                // Only the first branch whose su.EqualsType test passes runs, so each object gets
                // one group of type-specific fields.
                if (su.EqualsType(pGeo, typeof(Space)))
                {
                    Space geoSpace = pGeo as Space;
                    // The style's property sets are read after the object's own. Because AddAttrib
                    // keeps the first entry for a tag, a key present on both comes from the
                    // object.
                    AecGeo2Properties(database, geoSpace.StyleId, ref block);
                    // GetStyleName returns an empty string when the style cannot be read, so
                    // "style" is always added, possibly empty.
                    AddAttrib(ref block.pAtribList, "style", GetStyleName(geoSpace.StyleId));
                    // The name is the only type-specific value here that is marked editable, which
                    // matches the rename that SetAecProperty supports.
                    AddAttrib(ref block.pAtribList, "name", geoSpace.Name, true, false);
                    AddAttrib(ref block.pAtribList, "layerKey", geoSpace.LayerKey);
                    // Values are handed to AddAttrib as their native types; CAttrib receives the
                    // boxed double, bool or int and not text.
                    AddAttrib(ref block.pAtribList, "area", geoSpace.Area);
                    AddAttrib(ref block.pAtribList, "perimeter", geoSpace.Perimeter);
                    AddAttrib(ref block.pAtribList, "width", geoSpace.Width);
                    AddAttrib(ref block.pAtribList, "heightAtBottomOfSpaceBelowFloor", geoSpace.HeightAtBottomOfSpaceBelowFloor);
                    AddAttrib(ref block.pAtribList, "heightAtBottomOfSurfaces", geoSpace.HeightAtBottomOfSurfaces);
                    AddAttrib(ref block.pAtribList, "heightAtTopOfFloor", geoSpace.HeightAtTopOfFloor);
                }
                else if (su.EqualsType(pGeo, typeof(Zone)))
                {
                    Zone geoZone = pGeo as Zone;
                    // Zones follow the same order as spaces: object sets, then style sets, then
                    // the fields below.
                    AecGeo2Properties(database, geoZone.StyleId, ref block);
                    AddAttrib(ref block.pAtribList, "style", GetStyleName(geoZone.StyleId));
                    AddAttrib(ref block.pAtribList, "name", geoZone.Name, true, false);
                    AddAttrib(ref block.pAtribList, "layerKey", geoZone.LayerKey);
                    AddAttrib(ref block.pAtribList, "area", geoZone.Area);
                    AddAttrib(ref block.pAtribList, "baseArea", geoZone.BaseArea);
                    // These are the zone's flags as stored, passed to AddAttrib as they are.
                    AddAttrib(ref block.pAtribList, "calculateArea", geoZone.CalculateArea);
                    AddAttrib(ref block.pAtribList, "calculatePerimeter", geoZone.CalculatePerimeter);
                    AddAttrib(ref block.pAtribList, "totalNumberOfSpaces", geoZone.TotalNumberOfSpaces);
                    AddAttrib(ref block.pAtribList, "totalNumberOfZones", geoZone.TotalNumberOfZones);
                    AddAttrib(ref block.pAtribList, "material", pGeo.Material);
                    AddAttrib(ref block.pAtribList, "rotation", pGeo.Rotation);
                }
                else if (su.EqualsType(pGeo, typeof(Railing)))
                {
                    Railing geoRailing = pGeo as Railing;
                    // Railing fields are read straight from the object's properties in the order
                    // listed, each under its own tag.
                    AecGeo2Properties(database, geoRailing.StyleId, ref block);
                    AddAttrib(ref block.pAtribList, "style", GetStyleName(geoRailing.StyleId));
                    AddAttrib(ref block.pAtribList, "layerKey", geoRailing.LayerKey);
                    AddAttrib(ref block.pAtribList, "balusterCount", geoRailing.BalusterCount);
                    AddAttrib(ref block.pAtribList, "balusterSpacing", geoRailing.BalusterSpacing);
                    AddAttrib(ref block.pAtribList, "balustersPerTread", geoRailing.BalustersPerTread);
                    AddAttrib(ref block.pAtribList, "bottomrailCount", geoRailing.BottomrailCount);
                    AddAttrib(ref block.pAtribList, "bottomrailHeight", geoRailing.BottomrailHeight);
                    AddAttrib(ref block.pAtribList, "bottomrailSlopingHeight", geoRailing.BottomrailSlopingHeight);
                    AddAttrib(ref block.pAtribList, "bottomrailSpacing", geoRailing.BottomrailSpacing);
                    AddAttrib(ref block.pAtribList, "explicitPostCount", geoRailing.ExplicitPostCount);
                    AddAttrib(ref block.pAtribList, "guardrailCount", geoRailing.GuardrailCount);
                    AddAttrib(ref block.pAtribList, "guardrailHeight", geoRailing.GuardrailHeight);
                    AddAttrib(ref block.pAtribList, "guardrailOffset", geoRailing.GuardrailOffset);
                    AddAttrib(ref block.pAtribList, "guardrailSlopingHeight", geoRailing.GuardrailSlopingHeight);
                    AddAttrib(ref block.pAtribList, "handrailCount", geoRailing.HandrailCount);
                    AddAttrib(ref block.pAtribList, "handrailHeight", geoRailing.HandrailHeight);
                    AddAttrib(ref block.pAtribList, "handrailOffset", geoRailing.HandrailOffset);
                    AddAttrib(ref block.pAtribList, "handrailSlopingHeight", geoRailing.HandrailSlopingHeight);
                    AddAttrib(ref block.pAtribList, "lowerRailCount", geoRailing.LowerRailCount);
                    AddAttrib(ref block.pAtribList, "mainPostCount", geoRailing.MainPostCount);
                    AddAttrib(ref block.pAtribList, "maxPostSpacing", geoRailing.MaxPostSpacing);
                    AddAttrib(ref block.pAtribList, "minimumLength", geoRailing.MinimumLength);
                    AddAttrib(ref block.pAtribList, "minPostSpacing", geoRailing.MinPostSpacing);
                    AddAttrib(ref block.pAtribList, "useStairLandingExtAtFloor", geoRailing.UseStairLandingExtensionAtFloor);
                    AddAttrib(ref block.pAtribList, "useStairLandingExtAtLanding", geoRailing.UseStairLandingExtensionAtLanding);
                }
                else if (su.EqualsType(pGeo, typeof(Roof)))
                {
                    // Roofs get no style lookup and no style property sets, only the five fields
                    // below.
                    Roof geoRoof = pGeo as Roof;
                    AddAttrib(ref block.pAtribList, "layerKey", geoRoof.LayerKey);
                    AddAttrib(ref block.pAtribList, "countRoofBodies", geoRoof.CountRoofBodies);
                    AddAttrib(ref block.pAtribList, "countRoofLines", geoRoof.CountRoofLines);
                    AddAttrib(ref block.pAtribList, "isValid", geoRoof.IsValid);
                    AddAttrib(ref block.pAtribList, "thickness", geoRoof.Thickness);
                }
                else if (su.EqualsType(pGeo, typeof(SlabBase)))
                {
                    // Slabs read style sets, then area, offset, slope and point values straight
                    // from SlabBase.
                    SlabBase geoSlab = pGeo as SlabBase;
                    AecGeo2Properties(database, geoSlab.StyleId, ref block);
                    AddAttrib(ref block.pAtribList, "style", GetStyleName(geoSlab.StyleId));
                    AddAttrib(ref block.pAtribList, "layerKey", geoSlab.LayerKey);
                    AddAttrib(ref block.pAtribList, "grossArea", geoSlab.GrossArea);
                    AddAttrib(ref block.pAtribList, "highPoint", geoSlab.HighPoint);
                    AddAttrib(ref block.pAtribList, "horizontalOffset", geoSlab.HorizontalOffset);
                    AddAttrib(ref block.pAtribList, "lowPoint", geoSlab.LowPoint);
                    AddAttrib(ref block.pAtribList, "netArea", geoSlab.NetArea);
                    AddAttrib(ref block.pAtribList, "slope", geoSlab.Slope);
                    double dInc = 0.0;
                    geoSlab.Thickness(dInc);
                    AddAttrib(ref block.pAtribList, "thickness", dInc);
                    AddAttrib(ref block.pAtribList, "verticalOffset", geoSlab.VerticalOffset);
                }
                else if (su.EqualsType(pGeo, typeof(Stair)))
                {
                    Stair geoStair = pGeo as Stair;
                    AecGeo2Properties(database, geoStair.StyleId, ref block);
                    AddAttrib(ref block.pAtribList, "style", GetStyleName(geoStair.StyleId));
                    AddAttrib(ref block.pAtribList, "layerKey", geoStair.LayerKey);
                    AddAttrib(ref block.pAtribList, "additionalLandingWidth", geoStair.AdditionalLandingWidth);
                    // Collections are reported by their Count only; the component and constraint
                    // contents are not copied.
                    AddAttrib(ref block.pAtribList, "componentCount", geoStair.Components.Count);
                    AddAttrib(ref block.pAtribList, "concreteBodyCount", geoStair.ConcreteBodyCount);
                    AddAttrib(ref block.pAtribList, "distanceFromNarrowEdge", geoStair.DistanceFromNarrowEdge);
                    AddAttrib(ref block.pAtribList, "flags", geoStair.Flags);
                    AddAttrib(ref block.pAtribList, "isValid", geoStair.IsValid);
                    AddAttrib(ref block.pAtribList, "minHeightPerFlight", geoStair.MinimumHeightPerFlight);
                    AddAttrib(ref block.pAtribList, "minLandingEndExtension", geoStair.MinimumLandingEndExtension);
                    AddAttrib(ref block.pAtribList, "minLandingStartExtension", geoStair.MinimumLandingStartExtension);
                    AddAttrib(ref block.pAtribList, "minTreadsPerFlight", geoStair.MinimumTreadsPerFlight);
                    AddAttrib(ref block.pAtribList, "maxHeightPerFlight", geoStair.MaximumHeightPerFlight);
                    AddAttrib(ref block.pAtribList, "maxTreadsPerFlight", geoStair.MaximumTreadsPerFlight);
                    AddAttrib(ref block.pAtribList, "nosing", geoStair.Nosing);
                    AddAttrib(ref block.pAtribList, "openRiser", geoStair.OpenRiser);
                    AddAttrib(ref block.pAtribList, "riserBodyCount", geoStair.RiserBodyCount);
                    AddAttrib(ref block.pAtribList, "stringerBodyCount", geoStair.StringerBodyCount);
                    AddAttrib(ref block.pAtribList, "treadBackPlineCount", geoStair.TreadBackPolylineCount);
                    AddAttrib(ref block.pAtribList, "treadBodyCount", geoStair.TreadBodyCount);
                    AddAttrib(ref block.pAtribList, "treadFrontPlineCount", geoStair.TreadFrontPolylineCount);
                    AddAttrib(ref block.pAtribList, "widthConstraintCount", geoStair.WidthConstraints.Count);
                    AddAttrib(ref block.pAtribList, "width", geoStair.Width);
                }
                else if (su.EqualsType(pGeo, typeof(Door)))
                {
                    // Door fields come from the Door properties, and the last four tags read
                    // through the Geo base reference.
                    Door geoDoor = pGeo as Door;
                    AecGeo2Properties(database, geoDoor.StyleId, ref block);
                    AddAttrib(ref block.pAtribList, "style", GetStyleName(geoDoor.StyleId));
                    AddAttrib(ref block.pAtribList, "layerKey", geoDoor.LayerKey);
                    AddAttrib(ref block.pAtribList, "frameDepth", geoDoor.FrameDepth);
                    AddAttrib(ref block.pAtribList, "frameWidth", geoDoor.FrameWidth);
                    AddAttrib(ref block.pAtribList, "leafWidth", geoDoor.LeafWidth);
                    AddAttrib(ref block.pAtribList, "openPercent", geoDoor.OpenPercent);
                    AddAttrib(ref block.pAtribList, "rise", geoDoor.Rise);
                    AddAttrib(ref block.pAtribList, "roughHeight", geoDoor.RoughHeight);
                    AddAttrib(ref block.pAtribList, "roughWidth", geoDoor.RoughWidth);
                    AddAttrib(ref block.pAtribList, "height", geoDoor.Height);
                    AddAttrib(ref block.pAtribList, "width", geoDoor.Width);
                    AddAttrib(ref block.pAtribList, "layerKey", pGeo.LayerKey);
                    AddAttrib(ref block.pAtribList, "area", pGeo.Area);
                    AddAttrib(ref block.pAtribList, "material", pGeo.Material);
                    AddAttrib(ref block.pAtribList, "rotation", pGeo.Rotation);
                }
                else if (su.EqualsType(pGeo, typeof(Wall)))
                {
                    Wall geoWall = pGeo as Wall;
                    AecGeo2Properties(database, geoWall.StyleId, ref block);
                    AddAttrib(ref block.pAtribList, "style", GetStyleName(geoWall.StyleId));
                    AddAttrib(ref block.pAtribList, "layerKey", geoWall.LayerKey);
                    AddAttrib(ref block.pAtribList, "baseHeight", geoWall.BaseHeight);
                    AddAttrib(ref block.pAtribList, "cleanupRadius", geoWall.CleanupRadius);
                    AddAttrib(ref block.pAtribList, "dontCleanup", geoWall.DontCleanup);
                    AddAttrib(ref block.pAtribList, "endCleanupRadius", geoWall.EndCleanupRadius);
                    AddAttrib(ref block.pAtribList, "endCleanupRadius", geoWall.EndCleanupRadius);
                    AddAttrib(ref block.pAtribList, "instanceWidth", geoWall.InstanceWidth);
                    // The justification enum is stored as its name via ToString, while the other
                    // wall fields keep their native types.
                    AddAttrib(ref block.pAtribList, "justificationType", geoWall.JustificationType.ToString());
                    AddAttrib(ref block.pAtribList, "length", geoWall.Length);
                    AddAttrib(ref block.pAtribList, "startCleanupRadius", geoWall.StartCleanupRadius);
                    AddAttrib(ref block.pAtribList, "useJustificationLineForCleanups", geoWall.UseJustificationLineForCleanups);
                    // Modifiers and style overrides are reported only as counts.
                    AddAttrib(ref block.pAtribList, "wallModifierCount", geoWall.WallModifiers.Count);
                    AddAttrib(ref block.pAtribList, "wallStyleOverrideCount", geoWall.WallStyleOverrides.Count);
                    AddAttrib(ref block.pAtribList, "width", geoWall.Width);
                }
                else if (su.EqualsType(pGeo, typeof(CurtainWallLayout)))
                {
                    // Curtain wall layouts expose only base height and length here, alongside the
                    // style data.
                    CurtainWallLayout geoCurtainWall = pGeo as CurtainWallLayout;
                    AecGeo2Properties(database, geoCurtainWall.StyleId, ref block);
                    AddAttrib(ref block.pAtribList, "style", GetStyleName(geoCurtainWall.StyleId));
                    AddAttrib(ref block.pAtribList, "layerKey", geoCurtainWall.LayerKey);
                    AddAttrib(ref block.pAtribList, "baseHeight", geoCurtainWall.BaseHeight);
                    AddAttrib(ref block.pAtribList, "length", geoCurtainWall.Length);
                }
                else if (su.EqualsType(pGeo, typeof(CurtainWallUnit)))
                {
                    CurtainWallUnit geoCurtainWallUnit = pGeo as CurtainWallUnit;
                    AecGeo2Properties(database, geoCurtainWallUnit.StyleId, ref block);
                    AddAttrib(ref block.pAtribList, "style", GetStyleName(geoCurtainWallUnit.StyleId));
                    AddAttrib(ref block.pAtribList, "layerKey", geoCurtainWallUnit.LayerKey);
                    AddAttrib(ref block.pAtribList, "height", geoCurtainWallUnit.Height);
                    AddAttrib(ref block.pAtribList, "length", geoCurtainWallUnit.Length);
                }
                else if (su.EqualsType(pGeo, typeof(OpenFiller)))
                {
                    // Open fillers carry the same size and frame tags as doors, so both types
                    // produce matching keys.
                    OpenFiller geoOpenFiller = pGeo as OpenFiller;
                    AecGeo2Properties(database, geoOpenFiller.StyleId, ref block);
                    AddAttrib(ref block.pAtribList, "style", GetStyleName(geoOpenFiller.StyleId));
                    AddAttrib(ref block.pAtribList, "layerKey", geoOpenFiller.LayerKey);
                    AddAttrib(ref block.pAtribList, "frameDepth", geoOpenFiller.FrameDepth);
                    AddAttrib(ref block.pAtribList, "frameWidth", geoOpenFiller.FrameWidth);
                    AddAttrib(ref block.pAtribList, "leafWidth", geoOpenFiller.LeafWidth);
                    AddAttrib(ref block.pAtribList, "openPercent", geoOpenFiller.OpenPercent);
                    AddAttrib(ref block.pAtribList, "rise", geoOpenFiller.Rise);
                    AddAttrib(ref block.pAtribList, "roughHeight", geoOpenFiller.RoughHeight);
                    AddAttrib(ref block.pAtribList, "roughWidth", geoOpenFiller.RoughWidth);
                    AddAttrib(ref block.pAtribList, "height", geoOpenFiller.Height);
                    AddAttrib(ref block.pAtribList, "width", geoOpenFiller.Width);
                    AddAttrib(ref block.pAtribList, "area", pGeo.Area);
                    AddAttrib(ref block.pAtribList, "material", pGeo.Material);
                    AddAttrib(ref block.pAtribList, "rotation", pGeo.Rotation);
                }
                else if (su.EqualsType(pGeo, typeof(Opening)))
                {
                    // Openings read layerKey from the Geo base instead of the Opening reference.
                    Opening geoOpening = pGeo as Opening;
                    AecGeo2Properties(database, geoOpening.StyleId, ref block);
                    AddAttrib(ref block.pAtribList, "style", GetStyleName(geoOpening.StyleId));
                    AddAttrib(ref block.pAtribList, "layerKey", pGeo.LayerKey);
                    AddAttrib(ref block.pAtribList, "rise", geoOpening.Rise);
                    AddAttrib(ref block.pAtribList, "roughHeight", geoOpening.RoughHeight);
                    AddAttrib(ref block.pAtribList, "roughWidth", geoOpening.RoughWidth);
                    AddAttrib(ref block.pAtribList, "height", geoOpening.Height);
                    AddAttrib(ref block.pAtribList, "width", geoOpening.Width);
                    AddAttrib(ref block.pAtribList, "area", pGeo.Area);
                    AddAttrib(ref block.pAtribList, "material", pGeo.Material);
                    AddAttrib(ref block.pAtribList, "rotation", pGeo.Rotation);
                }
                else if (su.EqualsType(pGeo, typeof(ScheduleTable)))
                {
                    // Schedule tables report their title, description and grid size, but not cell
                    // contents.
                    ScheduleTable geoScheduleTable = pGeo as ScheduleTable;
                    AecGeo2Properties(database, geoScheduleTable.StyleId, ref block);
                    AddAttrib(ref block.pAtribList, "style", GetStyleName(geoScheduleTable.StyleId));
                    AddAttrib(ref block.pAtribList, "layerKey", pGeo.LayerKey);
                    AddAttrib(ref block.pAtribList, "title", geoScheduleTable.Title);
                    AddAttrib(ref block.pAtribList, "description", geoScheduleTable.Description);
                    AddAttrib(ref block.pAtribList, "columnCount", geoScheduleTable.ColumnCount);
                    AddAttrib(ref block.pAtribList, "rowCount", geoScheduleTable.RowCount);
                    AddAttrib(ref block.pAtribList, "area", pGeo.Area);
                    AddAttrib(ref block.pAtribList, "material", pGeo.Material);
                    AddAttrib(ref block.pAtribList, "rotation", pGeo.Rotation);
                }
                else if (su.EqualsType(pGeo, typeof(Schematic)))
                {
                    // Schematic branches have their own try, so a failing read stops only the
                    // remaining schematic fields. Attributes added before the failure stay in the
                    // block.
                    try
                    {
                        Schematic geoSchem = pGeo as Schematic;
                        AecGeo2Properties(database, geoSchem.StyleId, ref block);
                        AddAttrib(ref block.pAtribList, "style", GetStyleName(geoSchem.StyleId));
                        AddAttrib(ref block.pAtribList, "layerKey", pGeo.LayerKey);
                        AddAttrib(ref block.pAtribList, "designation", geoSchem.Designation);
                        AddAttrib(ref block.pAtribList, "systemName", geoSchem.SystemName);
                        AddAttrib(ref block.pAtribList, "description", geoSchem.Description);
                        AddAttrib(ref block.pAtribList, "material", pGeo.Material);
                        AddAttrib(ref block.pAtribList, "rotation", pGeo.Rotation);
                    }
                    catch (Exception exc)
                    {
                        gc.DebugErrorLog(exc, "AecGeo2BlockObj");
                    }
                }
                else if (su.EqualsType(pGeo, typeof(SchematicSymbol)))
                {
                    try
                    {
                        SchematicSymbol geoSchem = pGeo as SchematicSymbol;
                        AecGeo2Properties(database, geoSchem.StyleId, ref block);
                        AddAttrib(ref block.pAtribList, "style", GetStyleName(geoSchem.StyleId));
                        AddAttrib(ref block.pAtribList, "layerKey", pGeo.LayerKey);
                        AddAttrib(ref block.pAtribList, "SchematicSymbolId", geoSchem.SchematicSymbolId);
                        AddAttrib(ref block.pAtribList, "IsIsoMode", geoSchem.IsIsoMode);
                        AddAttrib(ref block.pAtribList, "systemName", geoSchem.SystemName);
                        AddAttrib(ref block.pAtribList, "description", geoSchem.Description);
                        AddAttrib(ref block.pAtribList, "material", pGeo.Material);
                        AddAttrib(ref block.pAtribList, "rotation", pGeo.Rotation);
                    }
                    catch (Exception exc)
                    {
                        gc.DebugErrorLog(exc, "AecGeo2BlockObj");
                    }
                }
                else
                {
                    // Any type with no dedicated branch still gets the three tags every Geo
                    // offers, and its type name is reported for diagnosis.
                    try
                    {
                        gc.DebugMsg("UNKNOWN GEO: " + pGeo.ToString() + " Type:" + pGeo.GetType().ToString() + " DisplayName:" + pGeo.DisplayName + " BlockName:" + pGeo.BlockName + " Material:" + pGeo.Material);
                        AddAttrib(ref block.pAtribList, "layerKey", pGeo.LayerKey);
                        AddAttrib(ref block.pAtribList, "material", pGeo.Material);
                        AddAttrib(ref block.pAtribList, "rotation", pGeo.Rotation);
                    }
                    catch (Exception exc)
                    {
                        gc.DebugErrorLog(exc, "AecGeo2BlockObj");
                    }
                }
            }
            catch (Exception exc)
            {
                gc.DebugError(exc, "AecGeo2BlockObj");
                // On an exception outside the per-branch handlers, the partly filled block is
                // still returned rather than null.
                return block;
            }
            return block;
        }
        /// <summary>
        /// Entries made through this overload are never editable and are always typed
        /// EntType.AecAttribute.
        /// </summary>
        public static void AddAttrib(ref List<CAttrib> pList, string sTag, object uValue)
        {
            AddAttrib(ref pList, sTag, uValue, false, false);
        }
        public static CAttrib AddAttrib(ref List<CAttrib> pList, string sTag, object uValue, bool bEditable, bool bProperty)
        {
            // Tags are unique within the list. A second add with an existing tag returns the
            // existing attribute unchanged, and the new value is discarded. For example, adding
            // "name" after the property reader already added "name" keeps the first one.
            CAttrib att = acadUtil.GetAttrib(pList, sTag);
            if (att != null)
            {
                return att;
            }
            gc.DebugMsg(" AddAttrib " + sTag + "=" + ((uValue == null) ? "NULL" : uValue.ToString()) + " bProperty=" + bProperty.ToString());
            // bProperty picks the entry type. Property-set values use EntType.AecProperty, while
            // plain fields and attribute-like values use EntType.AecAttribute.
            att = new CAttrib(sTag, uValue, (bProperty ? EntType.AecProperty : EntType.AecAttribute));
            // Attributes are read-only unless the caller passes bEditable. The three-argument
            // overload always creates read-only, non-property attributes.
            att.isReadOnly = !bEditable;
            pList.Add(att);
            // The returned entry lets callers set further fields. When the tag already existed,
            // they act on that older entry.
            return att;
        }
        /// <summary>
        /// Converts a multi-view block reference into a CBlock. Attributes are taken only from the
        /// first view instance, and a name already present in the list keeps its value but is
        /// re-tagged as a block attribute.
        /// </summary>
        public static CBlock AecBlockRef2BlockObj(Transaction trans, BlockReference pBlkRef, CScanDbInfo pScanDbInfo)
        {
            if (pBlkRef == null)
            {
                gc.DebugMsg(" AecBlockRef2BlockObj !pBlkRef  ");
                return null;
            }
            CBlock block = null;
            try
            {
                // When the definition is not a MultiViewBlockDefinition, the name stays "?", and
                // that is what acadUtil.TrebaCitat tests and what ends up in blockName.
                string bn = "?";
                // The definition is opened without erased objects, so an erased definition gives
                // null and is reported as missing.
                var block1 = trans.GetObject(pBlkRef.BlockDefId, OpenMode.ForRead, false);
                MultiViewBlockDefinition dbMvBlockDef = block1 as MultiViewBlockDefinition;
                if (block1 == null)
                {
                    gc.DebugMsg("***  AecDbMvBlockDef == null ");
                }
                else if (dbMvBlockDef != null)
                {
                    bn = dbMvBlockDef.Name;
                }
                gc.DebugMsg("AecBlockRef2BlockObj " + bn);
                if (!acadUtil.TrebaCitat(bn, pScanDbInfo))
                {
                    return null;
                }
                // The block is created only after the name filter passes; an exception before this
                // point makes the method return null.
                block = CreateCBlock(trans, pBlkRef);
                // The scale is set here only for block references, since CreateCBlock copies no
                // scale.
                block.scale = pBlkRef.Scale;
                block.blockName = bn;
                // Without ReadAtrib, neither property sets nor attribute texts are read, and the
                // block is returned with an empty list even if ReadEmptyBlocks is off.
                if (!pScanDbInfo.ReadAtrib)
                {
                    return block;
                }
                // Property sets are skipped only when both full properties and definitions are
                // requested, mirroring the early return in AecGeo2BlockObj.
                if (!pScanDbInfo.ReadAllProperties || !pScanDbInfo.ReadAttDefinition)
                {
                    // Anchors are followed here as well, so values from referenced objects can
                    // share the list with attribute texts.
                    AecGeo2Properties(pBlkRef, ref block, true);
                }
                MultiViewBlockReference mvBlkRef = pBlkRef as MultiViewBlockReference;
                // A reference that is not multi-view, or that has no views, returns the block with
                // only its property-set entries, skipping the empty-block check below.
                if (mvBlkRef == null || mvBlkRef.ViewInstances.Count == 0)
                {
                    gc.DebugMsg(" mvBlkRef == null || mvBlkRef.ViewInstances.Count == 0 ");
                    return block;
                }
                gc.DebugMsg(" mvBlkRef.ViewInstances =" + mvBlkRef.ViewInstances.Count.ToString());

                // Only the first view instance is read. Attributes that exist only in other views
                // do not appear in the result, although SetAecValues writes to all views.
                MultiViewBlockViewInstance blkViewIns = mvBlkRef.ViewInstances[0];
                if (blkViewIns == null)
                {
                    return block;
                }
                gc.DebugMsg(" blkViewIns AttributeReferences=" + blkViewIns.AttributeReferences.Count.ToString());

                foreach (MultiViewBlockAttributeReference mvBlkAtt in blkViewIns.AttributeReferences)
                {
                    AttributeReference acadAtt = mvBlkAtt.Attribute;
                    if (acadAtt == null)
                    {
                        gc.DebugMsg(" MVblock %s !acadAtt " + bn);
                        continue;
                    }
                    // When a property has the same name as an attribute tag, the existing entry is
                    // kept. Its type is changed to block attribute and it receives the prompt, so
                    // writes will go through the attribute.
                    CAttrib attGen = acadUtil.GetAttrib(block.pAtribList, acadAtt.Tag);
                    if (attGen != null)
                    {
                        attGen.entType = EntType.AecAttribute;
                        attGen.prompt = mvBlkAtt.Prompt;
                        gc.DebugMsg(" Att " + acadAtt.Tag + " already exists....");
                        continue;
                    }
                    // Attribute text is stored as a string typed EntType.AecAttribute, so
                    // SetAecValues can write it back through the tag or prompt.
                    CAttrib att = new CAttrib(acadAtt.Tag, acadAtt.TextString, CAttrib.StorageType.String, EntType.AecAttribute);
                    att.prompt = mvBlkAtt.Prompt;
                    att.colorIndex = acadAtt.ColorIndex;
                    att.color = acadAtt.Color;
                    // An attribute counts as visible only if the entity is visible and the
                    // attribute is not flagged invisible.
                    att.visible = acadAtt.Visible && !acadAtt.Invisible;
                    if (acadAtt.LayerId.IsValid)
                        att.layer = acadAtt.Layer;
                    att.height = acadAtt.Height;
                    // Text style, alignment, mirroring and the other layout details are copied
                    // only when ReadAllProperties is set. Otherwise an entry carries just text,
                    // prompt, colour, visibility, layer and height.
                    if (pScanDbInfo.ReadAllProperties)
                    {
                        att.textStyleId = acadAtt.TextStyleId;
                        if (acadAtt.TextStyleId.IsValid)
                            att.textStyle = acadAtt.TextStyleName;
                        att.horizontalMode = acadAtt.HorizontalMode;
                        att.RotationRad = acadAtt.Rotation;
                        att.verticalMode = acadAtt.VerticalMode;
                        att.justify = acadAtt.Justify;
                        gc.DebugMsg(" mvBlkAtt " + acadAtt.Tag + " TS=" + att.textStyle + " atr.justify=" + att.justify.ToString() + " atr.color=" + att.color.ToString());
                        att.isMirroredX = acadAtt.IsMirroredInX;
                        att.isMirroredY = acadAtt.IsMirroredInY;
                        att.oblique = acadAtt.Oblique;
                        att.thickness = acadAtt.Thickness;
                        att.widthFactor = acadAtt.WidthFactor;
                    }
                    gc.DebugMsg(" Att " + att.tag + "/" + att.prompt + "/ = " + att.textString);
                    block.pAtribList.Add(att);
                }
                // Blocks with no attributes are dropped unless empty blocks are requested.
                if (!pScanDbInfo.ReadEmptyBlocks && block.pAtribList.Count == 0)
                {
                    gc.DebugMsg(" !hasAttrib ");
                    return null;
                }
            }
            catch (Exception exc)
            {
                // An exception after the block was created returns it as far as it was filled,
                // skipping the empty-block check.
                gc.DebugError(exc, "AecBlockRef2BlockObj ");
            }
            return block;
        }
        /// <summary>
        /// Reads every property set on the entity into block.pAtribList, and optionally reads the
        /// sets of anchored objects as well. This returns true even when an inner step failed and
        /// was only logged.
        /// </summary>
        public static bool AecGeo2Properties(Entity pGeo, ref CBlock block, bool bOpenAnchor)
        {
            // Both arguments are needed, because results are written into block.pAtribList.
            if (pGeo == null || block == null)
                return false;
            Database database = null;
            try
            {
                database = pGeo.Database;
                // A disposed database is treated like a missing one, and nothing is read.
                if (database == null || database.IsDisposed)
                {
                    gc.DebugMsg("!!!!!!!!!! AecGeo2Properties !pDbGeo ");
                    return false;
                }
                // Both handles and the file names below are used only in the log text.
                long handGeo = acad.Entity2Handle(pGeo);
                long handBlk = 0;
                handBlk = acad.ObjectId2Handle(block.blockDefId);
                gc.DebugMsg("============ AecGeo2Properties(" + pGeo.ToString() + "->" + block.blockName + ") HG:" + handGeo.ToString() + " HB:" + handBlk.ToString() +
                    "\nFGeo:" + string.Format("{0}", database.BlockTableId) + " => " + acad.GetFileName(database) +
                    "\nFBlock:" + string.Format("{0}", block.database.BlockTableId) + " => " + acad.GetFileName(block.database));
                PropertySet propSet = null;
                DictionaryPropertySetDefinitions dpsDef = null;
                try
                {
                    // A failure constructing the definitions dictionary ends the call with false
                    // before any transaction is opened.
                    dpsDef = new DictionaryPropertySetDefinitions(database);
                }
                catch (Exception exc)
                {
                    gc.DebugErrorLog(exc, "AecGeo2Properties1");
                    return false;
                }
                if (dpsDef == null)
                {
                    gc.DebugMsg(" DictionaryPropertySetDefinitions dpsDef == null ");
                    return false;
                }
                gc.DebugMsg(" DictionaryPropertySetDefinitions dpsDef.Records.Count = " + dpsDef.Records.Count.ToString());
                // bRet is never changed below, so the formatting branch runs for every non-null
                // value.
                bool bRet = true;
                // These are the sets attached directly to the entity. For a block reference they
                // may be replaced by sets found through the block path inside the transaction.
                ObjectIdCollection propSetIds = PropertyDataServices.GetPropertySets(pGeo);
                if (propSetIds == null)
                {
                    gc.DebugMsg(" propSetIds == null ");
                    return false;
                }
                // With no property sets and no anchor to follow, there is nothing to read. When
                // bOpenAnchor is true, the code goes on so that anchored objects can still supply
                // properties.
                if (propSetIds.Count == 0 && !bOpenAnchor)
                {
                    // Without anchor following, an object with no sets reports false, which
                    // callers reading with anchors on never see.
                    gc.DebugMsg(" propSetIds.Count == 0 ");
                    return false;
                }
                gc.DebugMsg(" propSetIds.Count = " + propSetIds.Count.ToString());
                // The transaction is only read from but is still committed, including after an
                // inner exception is caught.
                using (Transaction trans = database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ObjectIdCollection idArrayBlockRefPath = new ObjectIdCollection();
                        // For a block reference, the ids of every entity in its block definition
                        // form the path used to look up property sets attached inside the block.
                        // When that lookup returns any sets, they replace the ones found directly
                        // on the reference.
                        if (pGeo is Autodesk.AutoCAD.DatabaseServices.BlockReference)
                        {
                            // Every entity id in the referenced block table record is added in
                            // enumeration order, forming the path handed to the property lookups.
                            foreach (ObjectId id in (trans.GetObject((pGeo as Autodesk.AutoCAD.DatabaseServices.BlockReference).BlockTableRecord, OpenMode.ForRead) as BlockTableRecord))
                            {
                                idArrayBlockRefPath.Add(id);
                            }
                            if (idArrayBlockRefPath.Count > 0)
                            {
                                // The reference's own id is passed as both leading arguments
                                // together with the path. Only a non-empty result replaces the
                                // direct sets.
                                var propSets = PropertyDataServices.GetPropertySets(pGeo.ObjectId, pGeo.ObjectId, idArrayBlockRefPath);
                                if (propSets != null && propSets.Count > 0)
                                {
                                    propSetIds = propSets;
                                }
                            }
                        }
                        gc.DebugMsg(" idArrayBlockRefPath.Count=" + idArrayBlockRefPath.Count.ToString() + " pGeo=" + pGeo.ToString());
                        // Each set is resolved to its definition by name, and sets without a valid
                        // definition are skipped one by one.
                        foreach (ObjectId psId in propSetIds)
                        {
                            propSet = trans.GetObject(psId, OpenMode.ForRead) as PropertySet;
                            if (propSet == null)
                            {
                                gc.DebugMsg(" propSet == null");
                                continue;
                            }
                            gc.DebugMsg(" propSet = " + propSet.PropertySetDefinitionName);
                            ObjectId defId = dpsDef.GetAt(propSet.PropertySetDefinitionName);
                            if (!defId.IsValid)
                            {
                                gc.DebugMsg(" defId == null");
                                continue;
                            }
                            PropertySetDefinition propSetDef = trans.GetObject(defId, OpenMode.ForRead) as PropertySetDefinition;
                            if (propSetDef == null)
                            {
                                gc.DebugMsg("  propSetDef == null ");
                                continue;
                            }
                            gc.DebugMsg(" propSet = " + propSet.PropertySetDefinitionName + "   iNumProps= " + propSetDef.Definitions.Count.ToString());
                            foreach (PropertyDefinition propDef in propSetDef.Definitions)
                            {
                                if (propDef == null)
                                { continue; }
                                // value stays null if the read throws, and formated starts empty,
                                // so such a property is listed with empty text rather than left
                                // out.
                                object value = null;
                                string formated = "";
                                try
                                {
                                    // Automatic properties are computed by the definition from the
                                    // attached object, so they are read through the definition
                                    // instead of the property set. Otherwise the block-reference
                                    // path is passed when one exists, so values are resolved in
                                    // the context of the nested block.
                                    if (propDef.Automatic)
                                        value = propSetDef.GetValue(propDef.Id, propSet.ObjectAttachedTo, idArrayBlockRefPath);
                                    else
                                        if (idArrayBlockRefPath.Count > 0)
                                    {
                                        // With a path, the value is read for the object the set is
                                        // attached to, as seen through that path.
                                        value = propSet.GetValueAndUnitAt(propSet.ObjectAttachedTo, idArrayBlockRefPath, propDef.Id);
                                    }
                                    else
                                    {
                                        value = propSet.GetValueAndUnitAt(propDef.Id);
                                    }
                                }
                                catch { } // for auto properties

                                string value2;
                                string prefix = "";
                                string suffix = "";
                                string mask="";
                                string expres="";
                                // GetValueAndUnitAt returns a value/unit pair. The pair is
                                // unwrapped to its bare value, but only when that value is
                                // non-null; otherwise the pair object itself stays in value.
                                PropertyValueUnitPair pair = value as PropertyValueUnitPair;
                                if (pair != null && pair.Value != null)
                                {
                                    value = pair.Value;
                                }
                                if (value == null)
                                {
                                    value2 = formated;
                                }
                                else if (bRet)
                                {
                                    value2 = value.ToString();
                                    // The format object is read only for non-null values, so
                                    // prefix, suffix and formatted text stay empty for properties
                                    // without a value.
                                    PropertyDataFormat format = trans.GetObject(propDef.FormatId, OpenMode.ForRead) as PropertyDataFormat;
                                    if (format != null)
                                    {
                                        prefix = format.Prefix;
                                        suffix = format.Suffix;
                                        // FormatObject renders the value with the definition's
                                        // format, and that text is kept in valueFormated whatever
                                        // the editability.
                                        formated = format.FormatObject(value, false);
                                    }
                                }
                                else
                                {
                                    value2 = value.ToString();
                                }
                                // A property counts as editable unless it is an increment or
                                // graphic type, is automatic, or its definition is not writeable.
                                // SetAecProperty uses the same five conditions for its
                                // non-editable message.
                                bool bEditable = !(propDef.DataType == DataType.AutoIncrement || propDef.DataType == DataType.AlphaIncrement || 
                                    propDef.DataType == DataType.Graphic || propDef.Automatic || !propSetDef.IsWriteable);
                                gc.DebugMsg(" = " + value2 + " E:" + bEditable.ToString());
                                // Non-editable properties show the formatted text, such as a value
                                // with its prefix and suffix, because the user cannot type into
                                // them anyway. Editable ones keep the raw value so that the edited
                                // text can be parsed back on write.
                                if (!bEditable && formated.Length > 0)
                                {
                                    // Example: an editable Real holding 12.5 shows
                                    // value.ToString() as text, while a read-only one shows
                                    // whatever FormatObject produced, prefix and suffix included.
                                    value2 = formated;
                                }
                                string theKey = propSet.PropertySetDefinitionName + ":" + propDef.Name;
                                // The key is "SetName:PropName". SetAecProperty builds the same
                                // key when writing, so both sides must keep this form for edited
                                // values to find their property.
                                CAttrib att = lantara.datamngr.Aec.AecUtil.AddAttrib(ref block.pAtribList, theKey, value, bEditable, true);
                                // When the key was already present, AddAttrib returns the existing
                                // entry, and the assignments below are applied to that entry.
                                if (att != null)
                                {
                                    // The allowed values are copied to the entry so that an editor
                                    // can offer the list. A property with no list, or with an
                                    // empty one, leaves allowedValues unset.
                                    List<object> allowedValues = AecGetAllowedValues(trans, propDef);
                                    if (allowedValues != null)
                                    {
                                        att.allowedValues = allowedValues.ToArray();
                                    }
                                    att.expres = expres;
                                    att.textString = value2;
                                    att.valueFormated = formated;
                                    att.prefix = prefix;
                                    att.suffix = suffix;
                                    // This stores the numeric enum value of the data type.
                                    // GetHashCode on an enum returns its underlying integer.
                                    att.propertyType = (short)propDef.DataType.GetHashCode();
                                    if (expres.Length > 0)
                                    {
                                        att.mask = mask;
                                    }
                                }
                            }
                        }
                        // Anchored objects are followed only one level deep. The recursive call
                        // passes false, so a referenced object's own anchor is never followed.
                        if (!bOpenAnchor)
                        {
                            // Returns true once the object's own sets are read, without looking at
                            // any anchor.
                            trans.Commit();
                            return true;
                        }

                        Anchor anchor = null;
                        Geo geo = pGeo as Geo;
                        if (geo != null)
                        {
                            if (geo.AnchorId.IsValid)
                            {
                                // Only Geo objects can carry an anchor here. Other entities end
                                // after their own sets.
                                anchor = trans.GetObject(geo.AnchorId, OpenMode.ForRead) as Anchor;
                            }
                        }
                        if (anchor != null)
                        {
                            AnchorToReference anchTac = anchor as AnchorToReference;
                            if (anchTac != null)
                            {
                                RelationType rType = RelationType.Undefined;
                                int refObjCount = anchTac.ReferenceObjectCount;
                                gc.DebugMsg(" Anchor referenceObjectCount=" + refObjCount.ToString());
                                Geo refGeo = null;
                                for (int i = 0; i < refObjCount; i++)
                                {
                                    ObjectId objId = anchTac.GetReferenceObjectAt(i, ref rType);
                                    if (objId.IsValid)
                                    {
                                        // Referenced objects are opened ForRead and passed on with
                                        // anchor following off, so the read stays one level deep.
                                        refGeo = trans.GetObject(objId, OpenMode.ForRead) as Geo;
                                        if (refGeo != null)
                                        {
                                            gc.DebugMsg(" pred AecGeo2Properties Anchor " + i.ToString());
                                            // Properties of referenced objects are merged into the
                                            // same block. AddAttrib keeps the first value for a
                                            // tag, so a key already read from this object is not
                                            // overwritten by a referenced one.
                                            AecGeo2Properties(refGeo, ref block, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        gc.DebugError(exc, "AecGeo2Properties IN ");
                    }
                    trans.Commit();
                }
            }
            catch (Exception exc)
            {
                // An exception outside the inner transaction, including one raised while building
                // the log text, ends the call with false.
                gc.DebugErrorLog(exc, "AecGeo2Properties");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns an empty string for an invalid id, a non-dictionary-record style, or a failure.
        /// </summary>
        private static string GetStyleName(ObjectId styleId)
        {
            // Starts empty, so every early exit and every failure returns an empty name rather
            // than null.
            string strStyleName="";
            try
            {
                if (!styleId.IsValid || styleId.Database == null)
                {
                    return strStyleName;
                }
                // A separate transaction on the style's own database is used, so this works
                // without a caller transaction. It is disposed without a commit since nothing is
                // changed.
                using (Transaction trans = styleId.Database.TransactionManager.StartTransaction())
                {
                    // Styles are read as DictionaryRecord. An object of any other type leaves the
                    // name empty.
                    var style = trans.GetObject(styleId,OpenMode.ForRead) as DictionaryRecord;
                    if (style != null)
                    {
                        strStyleName = style.Name;
                    }
                }
            }
            catch (Exception exc)
            {
                gc.DebugError(exc, "GetStyleName");
            }
            return strStyleName;
        }
        /// <summary>
        /// Reads the property sets attached to a style object into the block. Anchors are not
        /// followed, and any failure leaves the result false.
        /// </summary>
        private static bool AecGeo2Properties(Database pCurDb, ObjectId objId, ref CBlock block)
        {
            if (!objId.IsValid)
            {
                return false;
            }
            bool bRet = false;
            // The transaction belongs to pCurDb, the database passed by the caller, which
            // AecGeo2BlockObj takes from the object itself.
            using (Transaction trans = pCurDb.TransactionManager.StartTransaction())
            {
                try
                {
                    var dbObj = trans.GetObject(objId, OpenMode.ForRead);
                    gc.DebugMsg("AecGeo2Properties from objId ");
                    // Only objects that pass the su.EqualsType test for Geo are read. For anything
                    // else, bRet stays false and nothing is added.
                    if (su.EqualsType(dbObj, typeof(Geo)))
                    {
                        // Anchor following is off, so a style contributes only its own property
                        // sets.
                        bRet = AecGeo2Properties(dbObj as Geo, ref block, false);
                    }
                }
                catch
                { }
            }
            return bRet;
        }

        /// <summary>
        /// Treats a value as allowed when no list exists or the lookup throws. Otherwise it must
        /// match a list name exactly.
        /// </summary>
        private static bool IsAecAllowedValue(Transaction trans, PropertyDefinition propDef, ref string strValue)
        {
            try
            {
                // The list is read in the caller's transaction. A null result, meaning no list, no
                // items or an unreadable list, accepts any value.
                List<object> alValues = AecGetAllowedValues(trans, propDef);
                if (alValues == null)
                {
                    return true;
                }
                // The check is exact: "Office" does not match a list item named "office". strValue
                // is taken by ref but is not changed.
                return (alValues.Contains(strValue));
            }
            catch { }
            return true;
        }
        /// <summary>
        /// Returns the list-item names that restrict a property, or null when the property has no
        /// list definition or the list cannot be read.
        /// </summary>
        private static List<object> AecGetAllowedValues(Transaction trans, PropertyDefinition propDef)
        {
            try
            {
                // A property with no list definition has an invalid id and returns null at once,
                // meaning no restriction.
                ObjectId lstDefId = propDef.ListDefinitionId;
                if (!lstDefId.IsValid)
                {
                    return null;
                }
                // The direct cast throws if the id leads to another object type. The catch below
                // returns null, so such a property is treated as unrestricted.
                ListDefinition ld = (ListDefinition)trans.GetObject(lstDefId, OpenMode.ForRead, false);
                if (ld == null)
                {
                    gc.DebugMsg(" AecGetAllowedValues !ListDefinition ");
                    return null;
                }
                // Items are converted by ObjectIdsToStrings. A list with no items, or with an item
                // that is not a ListItem, also comes back as null.
                return lantara.datamngr.Aec.AecUtil.ObjectIdsToStrings(trans, ld.GetListItems());
            }
            catch (Exception exc)
            {
                gc.DebugError(exc, "AecGetAllowedValues");
            }
            return null;
        }
    }
}
