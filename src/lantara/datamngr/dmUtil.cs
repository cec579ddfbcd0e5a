/*
 * Holds data for the data manager: table column definitions with a "width,precision" text form,
 * named setting rows with a category and position, and users. Each user's roles are five '0'/'1'
 * flags, which CDmUserRole turns into booleans and back in a fixed order. CDmUser.GetOpt decodes a
 * stored user value with su.StrDec and splits it on ';' into padded roles and a password. This is
 * the reverse of the value dbUserForm builds and passes to su.StrEnc.
 */
using System;
using System.Collections.Generic;


namespace lantara.datamngr
{
    // One table column definition (name, description, formula, type, width, precision)
    public class CDmColumn
    {
        private string sName;
        private string sDesc;
        private string sFormula;
        private string sType;
        private int iWidth;
        private int iPrecision;
        private bool bReadOnly;

        /// <summary>
        /// Width and precision stay 0 here, which WidthPrecision renders as an empty string.
        /// </summary>
        public CDmColumn(string _sName, string _sType)
        {
            sName = _sName;
            sDesc = "";
            sFormula = "";
            sType = _sType;
            iWidth = 0;
            iPrecision = 0;
            bReadOnly = false;
        }

        public CDmColumn(string _sName, string _sType, int _iWidth)
        {
            sName = _sName;
            sDesc = "";
            sFormula = "";
            sType = _sType;
            iWidth = _iWidth;
            iPrecision = 0;
            bReadOnly = false;
        }

        public CDmColumn(string _sName, string _sType, string _sWidth)
        {
            sName = _sName;
            sDesc = "";
            sFormula = "";
            sType = _sType;
            SetWidth(_sWidth);
            bReadOnly = false;
        }

        public CDmColumn(string _sName, string _sDesc, string _sFormula, string _sType, string _sWidth, bool _bReadOnly)
        {
            sName = _sName;
            sDesc = _sDesc;
            sFormula = _sFormula;
            sType = _sType;
            SetWidth(_sWidth);
            bReadOnly = _bReadOnly;
        }

        private void SetWidth(string sWidth)
        {
            // For example, "10,2" gives width 10 and precision 2.
            string[] xx = su.String2Array(sWidth, ",", 2);
            iWidth = su.String2Int(xx[0]);
            iPrecision = su.String2Int(xx[1]);
        }

        public String Name { get { return sName; } }

        public String Description { get { return sDesc; } }

        public String Formula { get { return sFormula; } }

        public String TagName { get { return CAttrib.Formula2TagName(sFormula); } }

        public String Type { get { return sType; } }

        /// <summary>
        /// This is the reverse of SetWidth. Width 0 gives "", width 10 with precision 0 gives "10",
        /// and width 10 with precision 2 gives "10,2".
        /// </summary>
        public String WidthPrecision { get { return Width == 0 ? "" : Width + (Precision == 0 ? "" : "," + Precision); } }

        public int Width { get { return iWidth; } }

        public int Precision { get { return iPrecision; } }

        public bool ReadOnly { get { return bReadOnly; } set { bReadOnly = value; } }

        /// <summary>
        /// Returns the first column whose name matches under su.Equals, skipping null entries, or
        /// null if none matches. IsValidColumnName runs the same test but only reports whether a
        /// match exists.
        /// </summary>
        public static CDmColumn GetColumn(List<CDmColumn> listCols, string strColName)
        {
            foreach (CDmColumn col in listCols)
            {
                if (col != null && su.Equals(col.Name, strColName))
                    return col;
            }
            return null;
        }

        public static bool IsValidColumnName(List<CDmColumn> listCols, string strColName)
        {
            foreach (CDmColumn col in listCols)
            {
                if (col != null && su.Equals(col.Name, strColName))
                    return true;
            }
            return false;
        }
    }


    // One system setting
    class CDmSettingRow
    {
        private string sName;
        private string sValue;
        private string sCategory;
        private int iPos;

        /// <summary>
        /// Pos defaults to 0; dbUserForm passes positions counted from 1.
        /// </summary>
        public CDmSettingRow(string _sName, string _sValue, string _sCategory, int _iPos = 0)
        {
            sName = _sName;
            sValue = _sValue;
            sCategory = _sCategory;
            iPos = _iPos;
        }

        public string Name { get { return sName; } }

        public string Value { get { return sValue; } }

        public string Category { get { return sCategory; } }

        public int Pos { get { return iPos; } }
    }


    // One user role (writing, changing table structure, modifying view, etc) privilages
    public class CDmUserRole
    {
        // Admin database, privilages on database:backup, ethernet server, general db stuff etc
        bool m_bAdminDb;

        // Admin user: adding and modifying users
        bool m_bAdminUser;

        // Admin table, can see and modifying all structure
        bool m_bAdminTable;

        // Admin data, modify table data (delete table, modify, add, delete) and table definition
        bool m_bDataModifier;

        // View modifier, add and modify view, saving admin password
        bool m_bAdminView;

        public CDmUserRole(string sRoles)
        {
            SetRoles(sRoles);
        }

        public bool SetRoles(string sRoles)
        {
            // Short strings are padded with '0', so "1" becomes "10000" and "" clears every role.
            // Characters past the fifth are ignored, and any character other than '0' counts as
            // granted. A null string throws at PadRight.
            sRoles = sRoles.PadRight(5, '0');
            char[] aRoles = sRoles.ToCharArray();
            m_bAdminDb = aRoles[0] == '0' ? false : true;
            m_bAdminUser = aRoles[1] == '0' ? false : true;
            m_bAdminTable = aRoles[2] == '0' ? false : true;
            m_bDataModifier = aRoles[3] == '0' ? false : true;
            m_bAdminView = aRoles[4] == '0' ? false : true;
            return true;
        }

        public string GetRoleString()
        {
            // Uses the same order SetRoles reads, so SetRoles(GetRoleString()) restores the same
            // flags.
            return GetRoleString(new bool[] { m_bAdminDb, m_bAdminUser, m_bAdminTable, m_bDataModifier, m_bAdminView });
        }

        /// <summary>
        /// Writes one character per entry in array order; an empty array gives "".
        /// </summary>
        public static string GetRoleString(bool[] listRoles)
        {
            string str = "";
            foreach (bool bRole in listRoles)
            {
                str += bRole ? "1" : "0";
            }
            return str;
        }

        public bool IsAdminDb { get { return m_bAdminDb; } }

        public bool IsAdminUser { get { return m_bAdminUser; } }

        public bool IsAdminTable { get { return m_bAdminTable; } }

        public bool IsAdminView { get { return m_bAdminView; } }

        public bool IsDataModifier { get { return m_bDataModifier; } }
    }

    // One user, contains user name, password, roles.
    public class CDmUser
    {
        private int m_id;
        private string m_sName;
        private string m_sPassword;
        private string m_sUserRoles;
        private CDmUserRole m_UserRole;
        private string m_sLoginIdString = "???";

        public CDmUser(int id, string sName, string sRolesOptions)
        {
            m_id = id;
            m_sName = sName;
            // Expects roles and password joined by ';'. Without a ';', aRes[1] throws
            // IndexOutOfRangeException, and any parts after the second are ignored.
            string[] aRes = sRolesOptions.Split(";".ToCharArray());
            SetRoles(aRes[0]);
            Password = aRes[1];
        }

        public void SetRoles(string sUserRoles)
        {
            m_sUserRoles = sUserRoles;
            m_UserRole = new CDmUserRole(sUserRoles);
        }

        public string Password { get { return m_sPassword; } set { m_sPassword = value; } }

        // Roles options
        public static string[] GetOpt(string sValue)
        {
            // Decodes with the same key string butOk_Click passes to su.StrEnc, then splits on
            // ';'.
            string[] aRes = su.StrDec(sValue, "64Dv").Split(";".ToCharArray());
            // The result always has two entries. For example, decoded "11" gives ["11000", ""],
            // and decoded "10100;abc" gives ["10100", "abc"].
            string[] result = new string[] { aRes[0].PadRight(5, '0'), "" };
            if (aRes.Length > 1)
                result[1] = aRes[1];
            return result;
        }

        public static string GetStr(string strValue)
        {
            string[] aRes = GetOpt(strValue);
            // GetOpt always returns two entries, so this returns the password part, or "".
            if (aRes.Length > 1)
                return aRes[1];
            return "";
        }

        public string LoginIdString { get { return m_sLoginIdString; } set { m_sLoginIdString = value; } }

        public int Id { get { return m_id; } }

        public string Name { get { return m_sName; } }

        /// <summary>
        /// This is the same reserved-name test PrepareName uses to rename such users on save.
        /// </summary>
        public bool IsAdminDm { get { return dbUtil.IsAdminName(m_sName); } }

        public CDmUserRole Role
        {
            get { return m_UserRole; }
            set
            {
                // Keeps m_sUserRoles in step with the new role object; a null value throws on
                // GetRoleString.
                m_UserRole = value;
                m_sUserRoles = m_UserRole.GetRoleString();
            }
        }
    }
}
