/*
 * Keeps a static registry of value lists keyed by a "grid/category/property" path, and supplies a
 * UITypeEditor that shows a registered list as a drop-down inside a PropertyGrid. Callers register
 * a path with addComboBox, or implicitly through addValue. They then fill it with addValue or
 * updateValue and, after the user has picked an entry, read the choice back with getSelectedKey or
 * getSelectedValue. The editor rebuilds the same path from the grid's Text, the descriptor's
 * Category and its DisplayName, so registration must use identical strings. The registry is
 * static, so every grid and every editor instance shares it until Reset clears it.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections;
using System.Windows.Forms.Design;
using System.Reflection;

namespace lantara.datamngr
{
    class clsPropertyComboBox
    {
        /// <summary>
        /// Per-path state: Values maps each key to the object shown in the list, selectedKey and
        /// selectedValue record the user's last pick, and isAutoSort decides whether the list box
        /// sorts its items.
        /// </summary>
        class propertyList
        {
            public object selectedKey;
            public object selectedValue;
            public bool isAutoSort;
            public Hashtable Values = new Hashtable();
        }
        /// <summary>
        /// Maps each path string from getComboBoxID to its propertyList; being static, entries
        /// survive across dialogs and grids until Reset is called.
        /// </summary>
        static Hashtable s_htLists = new Hashtable();

        /// <summary>
        /// Joins the three parts with slashes; for example ("Grid1", "Width", null) yields
        /// "Grid1/Misc/Width".
        /// </summary>
        public static string getComboBoxID(string PropertyGridName, string PropertyName, string CategoryName)
        {
            if (CategoryName == null)
            {
                CategoryName = "Misc";
            }
            return PropertyGridName + "/" + CategoryName + "/" + PropertyName;
        }
        public static string addComboBox(string PropertyGridName, string PropertyName, string CategoryName, bool isAutoSort)
        {
            string strPath = getComboBoxID(PropertyGridName, PropertyName, CategoryName);
            // Registering an existing path keeps its current entry, values and sort flag
            // untouched; the path is returned either way.
            if (!s_htLists.ContainsKey(strPath))
            {
                propertyList pi = new propertyList();
                pi.isAutoSort = isAutoSort;
                s_htLists.Add(strPath, pi);
            }
            return strPath;
        }
        /// <summary>
        /// Overloads default isAutoSort to true and CategoryName to null, which getComboBoxID turns
        /// into "Misc".
        /// </summary>
        public static string addComboBox(string PropertyGridName, string PropertyName, string CategoryName)
        {
            return clsPropertyComboBox.addComboBox(PropertyGridName, PropertyName, CategoryName, true);
        }
        public static string addComboBox(string PropertyGridName, string PropertyName, bool isAutoSort)
        {
            return clsPropertyComboBox.addComboBox(PropertyGridName, PropertyName, null, isAutoSort);
        }
        public static string addComboBox(string PropertyGridName, string PropertyName)
        {
            return clsPropertyComboBox.addComboBox(PropertyGridName, PropertyName, null, true);
        }
        public static void addValue(string categoryPath, object key, object value)
        {
            propertyList prop;
            // An unknown path is created on the fly; such an entry gets isAutoSort false (the bool
            // default), unlike addComboBox, which defaults to true.
            if (!s_htLists.ContainsKey(categoryPath))
            {
                propertyList pi = new propertyList();
                s_htLists.Add(categoryPath, pi);
            }
            prop = (propertyList)s_htLists[categoryPath];
            // Hashtable.Add throws ArgumentException when the key is already present, so repeated
            // keys must go through updateValue instead.
            prop.Values.Add(key, value);
            s_htLists[categoryPath] = prop;
        }
        /// <summary>
        /// Returns false for an unknown path; for a known path the indexer either replaces the
        /// value for an existing key or adds a new key.
        /// </summary>
        public static bool updateValue(string categoryPath, object key, object value)
        {
            if (!s_htLists.ContainsKey(categoryPath))
                return false;
            propertyList prop = (propertyList)s_htLists[categoryPath];
            prop.Values[key] = value;
            s_htLists[categoryPath] = prop;
            return true;
        }
        /// <summary>
        /// Returns null both for an unknown path and for a registered path where nothing has been
        /// picked yet.
        /// </summary>
        public static object getSelectedValue(string categoryPath)
        {
            if (!s_htLists.ContainsKey(categoryPath))
                return null;
            return ((propertyList)s_htLists[categoryPath]).selectedValue;
        }
        public static object getSelectedKey(string categoryPath)
        {
            if (!s_htLists.ContainsKey(categoryPath))
                return null;
            return ((propertyList)s_htLists[categoryPath]).selectedKey;
        }
        public static void Reset()
        {
            s_htLists.Clear();
        }
        /// <summary>
        /// Clears only the values; the entry, its sort flag and its last selection remain, and an
        /// unknown path is ignored.
        /// </summary>
        public static void Reset(string categoryPath)
        {
            if (s_htLists.ContainsKey(categoryPath))
            {
                propertyList prop = (propertyList)s_htLists[categoryPath];
                prop.Values.Clear();
            }
        }


        //#################################################################
        //#################################################################
        //#################################################################
        /// <summary>
        /// This "editor" displays a drop-down list with the values registered for the edited property.
        /// </summary>
        public class UITypeComboBox : UITypeEditor
        {
            /// <summary>
            /// Kept in a field so the click handlers, which receive no provider, can close the
            /// drop-down.
            /// </summary>
            IWindowsFormsEditorService wfes; // To use for droping down the diaglog
            
            /// <summary>
            /// DropDown makes the grid show an arrow button that calls EditValue.
            /// </summary>
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.DropDown;
            }

            /// <summary>
            /// The lookup key is built from the grid's Text, the descriptor's Category and its
            /// DisplayName, so registration must use those same three strings or the list is not
            /// found. When OwnerGrid is missing (Mono), yields null or something other than a PropertyGrid, the grid
            /// part falls back to "PropertyGrid".
            /// </summary>
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
              gc.DebugMsg("UITypeComboBox EditValue ");
              string strPropertyGridName = "PropertyGrid";
              Object objOwner = context.GetType().GetProperty("OwnerGrid")?.GetValue(context, null);
              if (objOwner != null)
              {
                if (objOwner is PropertyGrid)
                {
                  PropertyGrid pg = (PropertyGrid)objOwner;
                  strPropertyGridName = pg.Text;
                }
              }

               // Category may be null here; getComboBoxID then substitutes "Misc", matching
               // registrations that passed no category.
               string strCategoryName = context.PropertyDescriptor.Category;
               string strPropertyName = context.PropertyDescriptor.DisplayName;

                // Get service
                wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

                string path = clsPropertyComboBox.getComboBoxID(strPropertyGridName, strPropertyName, strCategoryName);
                
                // Without the editor service nothing is shown, and the incoming value is returned
                // unchanged.
                if (wfes != null)
                {
                    if (!clsPropertyComboBox.s_htLists.ContainsKey(path))
                    {
                      gc.DebugMsg("!s_htLists.ContainsKey(path)");
                      return value;
                    }
                    propertyList pi = (propertyList)clsPropertyComboBox.s_htLists[path];
                    if (pi == null)
                    {
                      gc.DebugMsg("pi == null");
                      return value;
                    }
                    
                    //vytvor novy ListBox
                            int index;
                            // Items are added in the Hashtable's enumeration order, which is not
                            // the order in which addValue was called.
                            ListBox lb = new ListBox();
                            // Fill the list with the values from the Hashtable and set selected option index if found it
                            foreach (DictionaryEntry de in pi.Values)
                            {
                                index = lb.Items.Add(de.Value);
                                // == on object compares references, so an item is preselected only
                                // when the current value is the very same instance stored in
                                // Values.
                                if (value == de.Value) lb.SelectedIndex = index;
                            }
                        
                    // Sorted is applied after filling; when isAutoSort is true the existing items
                    // are reordered.
                    lb.Sorted = pi.isAutoSort;
                    lb.BorderStyle = BorderStyle.FixedSingle; // Make it look good in any case :)
                    lb.DoubleClick += new EventHandler(lb_DoubleClick);
                    lb.Click += new EventHandler(lb_Click);

                    // Drop it down !
                    wfes.DropDownControl(lb);

                    // DropDownControl blocks until CloseDropDown is called, so by now the user's
                    // choice is final. The chosen item is matched back to its key by reference; if
                    // several keys hold the same object, the last match in enumeration order wins.
                    foreach (DictionaryEntry de in pi.Values)
                    {
                      if (de.Value == lb.SelectedItem)
                      {
                        ((propertyList)clsPropertyComboBox.s_htLists[path]).selectedValue = lb.SelectedItem;
                        ((propertyList)clsPropertyComboBox.s_htLists[path]).selectedKey = de.Key;
                      }
                    }
                    // If nothing was selected, for example when the drop-down is dismissed without
                    // a pick, the original value is returned and the property stays unchanged.
                    if (lb.SelectedItem != null)
                    {
                      value = lb.SelectedItem;
                    }
                }
                return value;
            }

            // Those two methods are used to determine when the user chose an option
            // ANd they both just close the dropdown.
            private void lb_Click(object sender, EventArgs e)
            {
                // A single click already closes the drop-down, so clicking an item both selects
                // and commits it.
                closeDropdown();
            }

            private void lb_DoubleClick(object sender, EventArgs e)
            {
                closeDropdown();
            }

            /// <summary>
            /// Guarded because wfes stays null when the provider offered no editor service.
            /// </summary>
            private void closeDropdown()
            {
                if (wfes != null) wfes.CloseDropDown();
            }
        }

        //#################################################################
        //#################################################################
        //#################################################################



  }
}
