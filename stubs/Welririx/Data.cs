// Stand-in of the Welririx platform (namespace Welririx.Core.Data): where clauses by common ID, run on a
// DataSet read from an XML file. It is not the maker's code.
namespace Welririx.Core.Data
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Web.Configuration;
    using System.Web.Hosting;

    #endregion

    /// <summary>How a clause is compared.</summary>
    public enum ComparisonOperator
    {
        /// <summary>Equal to the value.</summary>
        EqualTo,

        /// <summary>Greater than the value.</summary>
        GreaterThan,

        /// <summary>Less than or equal to the value.</summary>
        LessThanOrEqualTo,

        /// <summary>Empty.</summary>
        IsNull,

        /// <summary>Not empty.</summary>
        IsNotNull
    }

    /// <summary>How a clause is joined to the clauses before it.</summary>
    public enum Concatinator
    {
        /// <summary>Both must hold.</summary>
        And,

        /// <summary>Either must hold.</summary>
        Or
    }

    /// <summary>One clause of a where clause.</summary>
    public abstract class DBOperative
    {
        /// <summary>Initializes a clause joined to the ones before it by <paramref name="p_eConcatinator"/>.</summary>
        protected DBOperative(Concatinator p_eConcatinator)
        {
            Concatinator = p_eConcatinator;
        }

        /// <summary>Gets how the clause is joined to the ones before it.</summary>
        public Concatinator Concatinator { get; private set; }

        /// <summary>Tells whether a row satisfies the clause.</summary>
        public abstract bool Matches(DataRow p_drRow);
    }

    /// <summary>A where clause: its clauses, each joined to the ones before it.</summary>
    public class DBOperativeCollection : List<DBOperative>
    {
        /// <summary>Tells whether a row satisfies the clauses.</summary>
        public bool Matches(DataRow p_drRow, Concatinator? p_eJoin = null)
        {
            bool l_bMatch = true;
            for (int l_iIndex = 0; l_iIndex < Count; l_iIndex++)
            {
                bool l_bThis = this[l_iIndex].Matches(p_drRow);
                l_bMatch = l_iIndex == 0 ? l_bThis
                    : (p_eJoin ?? this[l_iIndex].Concatinator) == Concatinator.Or ? l_bMatch || l_bThis : l_bMatch && l_bThis;
            }
            return l_bMatch;
        }
    }

    /// <summary>A clause on a common ID: "Table.Column[.Column...]", following the columns that hold another table's key.</summary>
    public class IDOperativeByCommonID : DBOperative
    {
        private readonly string m_sCommonID;
        private readonly ComparisonOperator m_eOperator;
        private readonly object m_objValue;

        /// <summary>Initializes the clause.</summary>
        public IDOperativeByCommonID(string p_sProductFamily, string p_sCommonID, ComparisonOperator p_eOperator, object p_objValue)
            : base(Concatinator.And)
        {
            m_sCommonID = p_sCommonID;
            m_eOperator = p_eOperator;
            m_objValue = p_objValue;
        }

        /// <summary>Reads a common ID on a row of its first segment's table: a column that holds another table's key
        /// is followed to that row, the last segment is read, and "&lt;X&gt;.&lt;X&gt;Key" reads the key column itself.</summary>
        public static object Read(DataRow p_drRow, string p_sCommonID)
        {
            string[] l_sSegments = p_sCommonID.Split('.');
            for (int l_iIndex = 1; p_drRow != null; l_iIndex++)
            {
                string l_sColumn = l_sSegments[l_iIndex];
                if (l_iIndex == l_sSegments.Length - 1 || l_sSegments[l_iIndex + 1] == l_sColumn + "Key")
                {
                    return p_drRow.IsNull(l_sColumn) ? null : p_drRow[l_sColumn];
                }
                DataRelation l_drRelation = p_drRow.Table.ParentRelations.Cast<DataRelation>().First(r => r.ChildColumns[0].ColumnName == l_sColumn);
                p_drRow = p_drRow.GetParentRow(l_drRelation);
            }
            return null;
        }

        /// <summary>Tells whether a row satisfies the clause.</summary>
        public override bool Matches(DataRow p_drRow)
        {
            object l_objRead = Read(p_drRow, m_sCommonID);
            if (m_eOperator == ComparisonOperator.IsNull || m_eOperator == ComparisonOperator.IsNotNull)
            {
                return (l_objRead == null) == (m_eOperator == ComparisonOperator.IsNull);
            }
            if (l_objRead == null || m_objValue == null)
            {
                return false;
            }
            int l_iCompare = ((IComparable)l_objRead).CompareTo(Convert.ChangeType(m_objValue, l_objRead.GetType(), CultureInfo.InvariantCulture));
            return m_eOperator == ComparisonOperator.EqualTo ? l_iCompare == 0
                : m_eOperator == ComparisonOperator.GreaterThan ? l_iCompare > 0 : l_iCompare <= 0;
        }
    }

    /// <summary>A nested where clause: its items joined with one another by one join, and to the clauses before it by another.</summary>
    public class IDOpNestCollection : DBOperative
    {
        private readonly DBOperativeCollection m_dbItems;
        private readonly Concatinator m_eInner;

        /// <summary>Initializes the nested clause.</summary>
        public IDOpNestCollection(DBOperativeCollection p_dbItems, Concatinator p_eInner, Concatinator p_eOuter)
            : base(p_eOuter)
        {
            m_dbItems = p_dbItems;
            m_eInner = p_eInner;
        }

        /// <summary>Tells whether a row satisfies the nested clause.</summary>
        public override bool Matches(DataRow p_drRow)
        {
            return m_dbItems.Matches(p_drRow, m_eInner);
        }
    }

    /// <summary>The database: a DataSet read from XML files (inline schema, relations on the key columns).</summary>
    public static class Database
    {
        private static DataSet s_dsDatabase;

        /// <summary>Reads the file of web.config's Database setting, then the rows of a data file when one is given.</summary>
        public static void Open(string p_sDataFile)
        {
            DataSet l_dsDatabase = new DataSet();
            l_dsDatabase.ReadXml(HostingEnvironment.MapPath(WebConfigurationManager.AppSettings["Database"]));
            if (p_sDataFile != null)
            {
                l_dsDatabase.ReadXml(p_sDataFile);
            }
            s_dsDatabase = l_dsDatabase;
        }

        /// <summary>Returns the rows of a table that satisfy a where clause.</summary>
        public static DataRow[] Select(string p_sTable, DBOperativeCollection p_dbWhere)
        {
            if (s_dsDatabase == null)
            {
                Open(null);
            }
            return s_dsDatabase.Tables[p_sTable].Rows.Cast<DataRow>().Where(r => p_dbWhere.Matches(r)).ToArray();
        }
    }
}
