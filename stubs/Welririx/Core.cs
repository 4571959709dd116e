// Stand-in of the Welririx platform (namespaces Welririx.Core, .Core.ServerApplication, .Core.Business):
// the members the Billing applets call, doing their work plainly. It is not the maker's code.
namespace Welririx.Core
{
    #region Using

    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>Severity of a <see cref="Result"/>.</summary>
    public enum ResultSeverity
    {
        /// <summary>The operation failed.</summary>
        Error
    }

    /// <summary>The outcome of an operation: success, or the errors gathered on the way.</summary>
    public class Result
    {
        private readonly List<string> m_lstErrors = new List<string>();

        private Result()
        {
        }

        /// <summary>Initializes a result that holds one error.</summary>
        public Result(object p_objSource, long p_lCode, ResultSeverity p_eSeverity, string p_sMessage)
        {
            m_lstErrors.Add(p_eSeverity + " " + p_lCode + " in " + p_objSource.GetType().Name + ": " + p_sMessage);
        }

        /// <summary>Gets a new successful result.</summary>
        public static Result Success
        {
            get { return new Result(); }
        }

        /// <summary>Gets a value indicating whether no error was gathered.</summary>
        public bool IsSuccess
        {
            get { return m_lstErrors.Count == 0; }
        }

        /// <summary>Gathers the errors of both results.</summary>
        public static Result operator +(Result p_cLeft, Result p_cRight)
        {
            Result l_cResult = new Result();
            l_cResult.m_lstErrors.AddRange(p_cLeft.m_lstErrors);
            l_cResult.m_lstErrors.AddRange(p_cRight.m_lstErrors);
            return l_cResult;
        }

        /// <summary>Returns the gathered errors, or "Success".</summary>
        public override string ToString()
        {
            return IsSuccess ? "Success" : string.Join(Environment.NewLine, m_lstErrors);
        }
    }

    /// <summary>The values that stand for "no value".</summary>
    public static class NullDefault
    {
        /// <summary>The empty string.</summary>
        public const string StringDefault = "";

        /// <summary>The integer that stands for no value.</summary>
        public const int IntDefault = int.MinValue;
    }

    /// <summary>Lenient conversions of values read from controls, state and the database.</summary>
    public static class Converter
    {
        /// <summary>Converts a value to a string.</summary>
        public static string CastToString(object p_objValue)
        {
            return p_objValue == null ? NullDefault.StringDefault : Convert.ToString(p_objValue);
        }

        /// <summary>Converts a value to an integer.</summary>
        public static int CastToInt(object p_objValue)
        {
            int l_iValue;
            return int.TryParse(CastToString(p_objValue), out l_iValue) ? l_iValue : NullDefault.IntDefault;
        }

        /// <summary>Converts a value to a long integer.</summary>
        public static long CastToLong(object p_objValue)
        {
            long l_lValue;
            return long.TryParse(CastToString(p_objValue), out l_lValue) ? l_lValue : NullDefault.IntDefault;
        }
    }

    /// <summary>String helpers.</summary>
    public static class StringExtensions
    {
        /// <summary>Tells whether a string is null, empty or white space.</summary>
        public static bool IsNullOrWhitespace(this string p_sValue)
        {
            return string.IsNullOrWhiteSpace(p_sValue);
        }
    }
}

namespace Welririx.Core.ServerApplication
{
    #region Using

    using System.Web;
    using Welririx.UI.Web;

    #endregion

    /// <summary>Localised strings of the applets' views.</summary>
    public static class Strings
    {
        /// <summary>Reads a string from the local resources of the applet's view and fills in its arguments.</summary>
        public static string LoadLocalString(string p_sKey, VisualApplet p_cApplet, params object[] p_objArgs)
        {
            object l_objText = HttpContext.GetLocalResourceObject(VirtualPathUtility.ToAbsolute(p_cApplet.PageUrl), p_sKey);
            return string.Format((string)l_objText, p_objArgs);
        }
    }
}

namespace Welririx.Core.Business
{
    #region Using

    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Welririx.Core.Data;

    #endregion

    /// <summary>The securable items that the Billing applets check.</summary>
    public static class SecurableItem
    {
        /// <summary>Adjustment actions, such as viewing an adjustment.</summary>
        public const int AM_ADJUSTMENTACTIONS = 34401;
    }

    /// <summary>The signed-in user: the securable items granted to them.</summary>
    public class User
    {
        private readonly int[] m_iGrantedItems;

        /// <summary>Initializes a user granted the listed securable items.</summary>
        public User(string p_sGrantedItems)
        {
            m_iGrantedItems = p_sGrantedItems.Split(',').Select(Converter.CastToInt).ToArray();
        }

        /// <summary>Tells whether the user is granted a securable item.</summary>
        public bool HasAccess(int p_iSecurableItem)
        {
            return m_iGrantedItems.Contains(p_iSecurableItem);
        }

        /// <summary>Asks the licence server whether a server licence was purchased. The stand-in always refuses.</summary>
        public bool HasPurchasedServerLicense(string p_sLicense)
        {
            return false;
        }
    }

    /// <summary>A business component: one row of a table, loaded by its key (the column &lt;Table&gt;Key).</summary>
    public abstract class BusinessComponent
    {
        private readonly string m_sTable;
        private DataRow m_drRow;

        /// <summary>Initializes a component of a table.</summary>
        protected BusinessComponent(string p_sTable)
        {
            m_sTable = p_sTable;
        }

        /// <summary>Gets or sets the key of the row.</summary>
        public int Key { get; set; }

        /// <summary>Gets a column of the loaded row.</summary>
        protected object this[string p_sColumn]
        {
            get { return m_drRow == null || m_drRow.IsNull(p_sColumn) ? null : m_drRow[p_sColumn]; }
        }

        /// <summary>Loads the row of <see cref="Key"/>.</summary>
        public Result LoadByKey()
        {
            Result res = Result.Success;
            m_drRow = Database.Select(m_sTable, Where(m_sTable, m_sTable + "Key", Key)).FirstOrDefault();
            if (m_drRow == null)
            {
                res += new Result(this, 0, ResultSeverity.Error, "No " + m_sTable + " #" + Key + " in LoadByKey().");
            }
            return res;
        }

        /// <summary>Loads the component whose key a column of this row holds.</summary>
        protected T Component<T>(string p_sColumn) where T : BusinessComponent, new()
        {
            T l_cComponent = new T { Key = Converter.CastToInt(this[p_sColumn]) };
            l_cComponent.LoadByKey();
            return l_cComponent;
        }

        /// <summary>Reads the components whose column holds this row's key.</summary>
        protected List<T> Components<T>(string p_sColumn) where T : BusinessComponent, new()
        {
            string l_sTable = new T().m_sTable;
            return Database.Select(l_sTable, Where(l_sTable, p_sColumn, Key)).Select(r => new T { Key = (int)r[l_sTable + "Key"], m_drRow = r }).ToList();
        }

        private static DBOperativeCollection Where(string p_sTable, string p_sColumn, int p_iKey)
        {
            return new DBOperativeCollection { new IDOperativeByCommonID(p_sTable, p_sTable + "." + p_sColumn, ComparisonOperator.EqualTo, p_iKey) };
        }
    }
}
