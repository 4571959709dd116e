// Stand-in of the Welririx platform (namespaces Welririx.UI.Web, .UI.Web.Events, .UI.Web.Net): the applet
// host, run on Mono's ASP.NET in process. It is not the maker's code.
namespace Welririx.UI.Web
{
    #region Using

    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Web;
    using System.Web.Compilation;
    using System.Web.Configuration;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;

    #endregion

    /// <summary>The face through which the platform reads a visual applet's page.</summary>
    public interface VisualApplet
    {
        /// <summary>Gets the URL of the applet's view.</summary>
        string PageUrl { get; }
    }

    /// <summary>The context of the event being handled.</summary>
    public class VisualContext
    {
        /// <summary>Gets or sets the ID of the control that raised the event.</summary>
        public string SourceID { get; set; }
    }

    /// <summary>The window of an applet: an ASP.NET page that keeps the commands queued for the client.</summary>
    public class AppletPage : System.Web.UI.Page
    {
        /// <summary>Gets the queued client commands, in order.</summary>
        public List<object> Commands { get; } = new List<object>();

        /// <summary>Gets or sets the applet of the window.</summary>
        internal Applet Applet { get; set; }

        /// <summary>Gets the result of the applet's InitialLoad, run when the page loads.</summary>
        internal Result LoadResult { get; private set; }

        /// <summary>Queues a command for the client.</summary>
        public Result AddCommand(object p_objCommand)
        {
            Commands.Add(p_objCommand);
            return Result.Success;
        }

        /// <summary>Runs the applet's InitialLoad when the page loads.</summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            LoadResult = Applet.InitialLoad();
        }
    }

    /// <summary>The base of every applet: created by its moniker, it opens its window and answers the user's events.</summary>
    public abstract class Applet : VisualApplet
    {
        private readonly ComponentList m_cState = new ComponentList();
        private string m_sWindowUrl;
        private Applet m_cCaller;
        private EventDelegate m_evtOnClose;

        /// <summary>Gets the user the applet runs for.</summary>
        public User CurrentUser { get; private set; }

        /// <summary>Gets the applet's window.</summary>
        public AppletPage Page { get; private set; }

        /// <summary>Gets the applet's view: its user control, or its page; null before the window opens.</summary>
        public Control View { get; private set; }

        /// <summary>Gets the child applet open over this one.</summary>
        public Applet Child { get; private set; }

        /// <summary>Gets the context of the event being handled.</summary>
        public VisualContext VContext { get; } = new VisualContext();

        /// <summary>Gets the URL of the applet's view.</summary>
        protected abstract string PageUrl { get; }

        /// <summary>Gets the folder of the applets' views (web.config's PagePath).</summary>
        protected string PagePath
        {
            get { return WebConfigurationManager.AppSettings["PagePath"]; }
        }

        /// <summary>Gets the URL of the applet's view.</summary>
        string VisualApplet.PageUrl
        {
            get { return PageUrl; }
        }

        /// <summary>Creates an applet by its moniker, calls its InitView with the arguments, opens its window and calls its InitialLoad.</summary>
        public static Result Open(User p_cUser, out Applet p_cApplet, string p_sMoniker, params object[] p_objArgs)
        {
            p_cApplet = (Applet)CreateByMoniker(p_sMoniker);
            p_cApplet.CurrentUser = p_cUser;
            Result res = Result.Success;
            res += (Result)p_cApplet.GetType().InvokeMember("InitView", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, p_cApplet, p_objArgs);
            if (res.IsSuccess && p_cApplet.m_sWindowUrl != null)
            {
                res += p_cApplet.ShowWindow();
            }
            if (!res.IsSuccess)
            {
                p_cApplet.CleanUpStateSettings();
            }
            return res;
        }

        /// <summary>Initializes the visual applet.</summary>
        public virtual Result InitView()
        {
            return Result.Success;
        }

        /// <summary>Raises a user event: calls the applet's public method of that name.</summary>
        public Result RaiseEvent(string p_sSourceID, string p_sEvent)
        {
            VContext.SourceID = p_sSourceID;
            return (Result)GetType().GetMethod(p_sEvent).Invoke(this, null);
        }

        /// <summary>Closes the window and hands the arguments to the caller's close delegate.</summary>
        public Result CloseWindow(params object[] p_objArgs)
        {
            Result res = Result.Success;
            if (m_cCaller != null)
            {
                m_cCaller.Child = null;
            }
            if (m_evtOnClose != null)
            {
                res += m_evtOnClose(p_objArgs);
            }
            return res;
        }

        /// <summary>Finds a control of the view by its exact ID.</summary>
        public Control FindControl(string p_sID)
        {
            return ViewControls().FirstOrDefault(c => c.ID == p_sID);
        }

        /// <summary>Gets the value of the first control whose ID contains a text.</summary>
        public object GetControlValueContaining(string p_sPart)
        {
            Control l_cControl = FindControlContaining(p_sPart);
            return l_cControl is EditBox ? ((EditBox)l_cControl).Text
                : l_cControl is DropDownBox ? ((DropDownBox)l_cControl).SelectedValue
                : l_cControl is Grid ? (object)((Grid)l_cControl).State : null;
        }

        /// <summary>Sets the value of the first control whose ID contains a text.</summary>
        public Result SetControlValueContaining(string p_sPart, object p_objValue)
        {
            return SetValue(FindControlContaining(p_sPart), p_sPart, p_objValue);
        }

        /// <summary>Gets every control of the view, in tree order.</summary>
        public IEnumerable<Control> ViewControls()
        {
            return Descendants(View);
        }

        /// <summary>Loads a user control of the applet's views into the window.</summary>
        internal Control LoadView(string p_sUrl)
        {
            UserControl l_cView = (UserControl)BuildManager.CreateInstanceFromVirtualPath(p_sUrl, typeof(UserControl));
            l_cView.InitializeAsUserControl(Page);
            return l_cView;
        }

        /// <summary>Creates an object by its moniker (full type name).</summary>
        internal static object CreateByMoniker(string p_sMoniker)
        {
            return System.Activator.CreateInstance(BuildManager.GetType(p_sMoniker, true));
        }

        /// <summary>Called once the view is loaded.</summary>
        protected internal virtual Result InitialLoad()
        {
            return Result.Success;
        }

        /// <summary>Called when the applet failed to open.</summary>
        protected virtual void CleanUpStateSettings()
        {
        }

        /// <summary>Opens a child applet over this one.</summary>
        protected Result CallChildApplet(string p_sMoniker, EventDelegate p_evtOnClose, params object[] p_objArgs)
        {
            Applet l_cChild;
            Result res = Open(CurrentUser, out l_cChild, p_sMoniker, p_objArgs);
            l_cChild.m_cCaller = this;
            l_cChild.m_evtOnClose = p_evtOnClose;
            Child = l_cChild;
            return res;
        }

        /// <summary>Names the window to open once InitView is done.</summary>
        protected Result OpenWindow(string p_sUrl, int p_iWidth, int p_iHeight)
        {
            m_sWindowUrl = p_sUrl;
            return Result.Success;
        }

        /// <summary>Sets a property of the first control whose ID contains a text.</summary>
        protected Result SetControlAttribute(string p_sPart, string p_sAttribute, object p_objValue)
        {
            Result res = Result.Success;
            Control l_cControl = FindControlContaining(p_sPart);
            if (l_cControl != null)
            {
                l_cControl.GetType().GetProperty(p_sAttribute).SetValue(l_cControl, p_objValue);
            }
            else
            {
                res += new Result(this, 0, ResultSeverity.Error, "No control " + p_sPart + " in SetControlAttribute().");
            }
            return res;
        }

        /// <summary>Sets the value of a control by its exact ID.</summary>
        protected Result SetControlValue(string p_sID, object p_objValue)
        {
            return SetValue(FindControl(p_sID), p_sID, p_objValue);
        }

        /// <summary>Keeps a value in the applet's state.</summary>
        protected void SaveStateValue(string p_sKey, object p_objValue)
        {
            m_cState.Add(p_objValue, p_sKey);
        }

        /// <summary>Reads a value from the applet's state.</summary>
        protected object GetStateValue(string p_sKey)
        {
            return m_cState.GetByID(p_sKey);
        }

        /// <summary>Removes a value from the applet's state.</summary>
        protected void ClearStateValue(string p_sKey)
        {
            m_cState.Remove(p_sKey);
        }

        /// <summary>Reads a local string of the applet's view.</summary>
        protected string LoadLocalString(string p_sKey, params object[] p_objArgs)
        {
            return Welririx.Core.ServerApplication.Strings.LoadLocalString(p_sKey, this, p_objArgs);
        }

        private static IEnumerable<Control> Descendants(Control p_cRoot)
        {
            foreach (Control l_cControl in p_cRoot == null ? new Control[0] : p_cRoot.Controls.Cast<Control>())
            {
                yield return l_cControl;
                foreach (Control l_cDescendant in Descendants(l_cControl))
                {
                    yield return l_cDescendant;
                }
            }
        }

        private Control FindControlContaining(string p_sPart)
        {
            return ViewControls().FirstOrDefault(c => c.ID != null && c.ID.Contains(p_sPart));
        }

        private Result SetValue(Control p_cControl, string p_sName, object p_objValue)
        {
            Result res = Result.Success;
            if (p_cControl is EditBox)
            {
                ((EditBox)p_cControl).Text = Converter.CastToString(p_objValue);
            }
            else if (p_cControl is DropDownBox)
            {
                ((DropDownBox)p_cControl).SelectedValue = Converter.CastToString(p_objValue);
            }
            else
            {
                res += new Result(this, 0, ResultSeverity.Error, "No field " + p_sName + " to set.");
            }
            return res;
        }

        private Result ShowWindow()
        {
            Result res = Result.Success;
            if (m_sWindowUrl.EndsWith(".aspx"))
            {
                View = Page = (AppletPage)BuildManager.CreateInstanceFromVirtualPath(m_sWindowUrl, typeof(AppletPage));
                Page.Applet = this;
                Page.ProcessRequest(HttpContext.Current);
                res += Page.LoadResult;
            }
            else
            {
                Page = new AppletPage { Applet = this };
                View = LoadView(m_sWindowUrl);
                Page.Controls.Add(View);
                res += InitialLoad();
            }
            return res;
        }
    }

    /// <summary>Named values: an applet's business components, or its state.</summary>
    public class ComponentList : Dictionary<string, object>
    {
        /// <summary>Adds a component under an ID.</summary>
        public void Add(object p_objComponent, string p_sID)
        {
            this[p_sID] = p_objComponent;
        }

        /// <summary>Gets a component by its ID, or null.</summary>
        public object GetByID(string p_sID)
        {
            object l_objComponent;
            TryGetValue(p_sID, out l_objComponent);
            return l_objComponent;
        }
    }

    /// <summary>An applet that shows one record of a business component and steps to the next or previous one.</summary>
    public abstract class InfoViewerApplet : Applet
    {
        private string m_sComponentID;

        /// <summary>Initializes the applet and its components.</summary>
        protected InfoViewerApplet()
        {
            SetDefaultValues();
        }

        /// <summary>Gets the applet's business components.</summary>
        public ComponentList CompList { get; } = new ComponentList();

        /// <summary>Loads the next record into the component.</summary>
        public virtual Result InfoNextButtonClicked(object p_objKey, bool p_bWindowClosed)
        {
            return LoadComponent(p_objKey);
        }

        /// <summary>Loads the previous record into the component.</summary>
        public virtual Result InfoPreviousButtonClicked(object p_objKey, bool p_bWindowClosed)
        {
            return LoadComponent(p_objKey);
        }

        /// <summary>Adds the applet's components to <see cref="CompList"/>; called when the applet is created.</summary>
        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        /// <summary>Creates a business component by its moniker.</summary>
        protected object NewComponent(string p_sMoniker)
        {
            return CreateByMoniker(p_sMoniker);
        }

        /// <summary>Names the component whose record the viewer shows.</summary>
        protected Result InitInfoViewer(int p_iKey, string p_sComponentID)
        {
            m_sComponentID = p_sComponentID;
            return Result.Success;
        }

        /// <summary>Loads a view into a tab page when its tab is clicked.</summary>
        protected Result FillTab(string p_sSourceID, string p_sTabPage, string p_sUrl)
        {
            return SwapView(p_sTabPage, p_sUrl);
        }

        /// <summary>Replaces the content of a control by a view.</summary>
        protected Result SwapView(string p_sID, string p_sUrl)
        {
            Result res = Result.Success;
            Control l_cPlace = FindControl(p_sID);
            if (l_cPlace != null)
            {
                l_cPlace.Controls.Clear();
                l_cPlace.Controls.Add(LoadView(p_sUrl));
            }
            else
            {
                res += new Result(this, 0, ResultSeverity.Error, "No control " + p_sID + " in SwapView().");
            }
            return res;
        }

        /// <summary>Gets the client name of a control of the page.</summary>
        protected string GetDecoratedName(string p_sID)
        {
            return FindControl(p_sID).ClientID;
        }

        private Result LoadComponent(object p_objKey)
        {
            BusinessComponent l_cComponent = (BusinessComponent)CompList.GetByID(m_sComponentID);
            l_cComponent.Key = Converter.CastToInt(p_objKey);
            return l_cComponent.LoadByKey();
        }
    }

    /// <summary>Builds lines of text and labels at run time under a parent control.</summary>
    public class DynamicGUI
    {
        private readonly Control m_cDefaultParent;
        private Control m_cParent;

        /// <summary>Initializes the builder.</summary>
        public DynamicGUI(Control p_cParent)
        {
            m_cDefaultParent = m_cParent = p_cParent;
        }

        /// <summary>How a label is indented.</summary>
        public enum ControlIndentation
        {
            /// <summary>As the label before it.</summary>
            SameLabel
        }

        /// <summary>Makes the default parent the current one.</summary>
        public void SetToDefaultParent()
        {
            m_cParent = m_cDefaultParent;
        }

        /// <summary>Makes a text template of the default parent the current parent, when there is one of that ID.</summary>
        public void SetParent(string p_sID)
        {
            m_cParent = m_cDefaultParent.Controls.Cast<Control>().FirstOrDefault(c => c.ID == p_sID) ?? m_cParent;
        }

        /// <summary>Adds a text template under the current parent.</summary>
        public Result AddTextTemplate(string p_sID, string p_sTemplate, int p_iWidth, bool p_bBullet, string p_sImageUrl)
        {
            m_cParent.Controls.Add(new TextTemplate { ID = p_sID, Template = p_sTemplate });
            return Result.Success;
        }

        /// <summary>Adds a label under the current parent; with an event name it is a link that raises that event.</summary>
        public Result AddLabel(string p_sID, string p_sText, string p_sEventName = "", bool p_bWrap = false)
        {
            Label l_cLabel = new Label { ID = p_sID, Text = p_sText };
            if (p_sEventName.Length > 0)
            {
                l_cLabel.Attributes["onclick"] = p_sEventName;
            }
            m_cParent.Controls.Add(l_cLabel);
            return Result.Success;
        }

        /// <summary>Adds a text template of one label under the current parent.</summary>
        public Result AddTextTemplateAndLabel(string p_sTemplateID, string p_sLabelID, string p_sText, int p_iWidth, ControlIndentation p_eIndentation)
        {
            Result res = Result.Success;
            res += AddTextTemplate(p_sTemplateID, "{0}", p_iWidth, false, NullDefault.StringDefault);
            SetParent(p_sTemplateID);
            res += AddLabel(p_sLabelID, p_sText);
            return res;
        }
    }
}

namespace Welririx.UI.Web.Events
{
    using Welririx.Core;

    /// <summary>Called with the results of a child applet when it closes.</summary>
    public delegate Result EventDelegate(params object[] p_objArgs);

    /// <summary>Client command: put the focus on a field.</summary>
    public class CmdSetFocus
    {
        private readonly string m_sControl;

        /// <summary>Initializes the command.</summary>
        public CmdSetFocus(string p_sControl)
        {
            m_sControl = p_sControl;
        }

        /// <summary>Describes the command.</summary>
        public override string ToString()
        {
            return "CmdSetFocus " + m_sControl;
        }
    }

    /// <summary>Client command: show or hide a tab of a tab panel.</summary>
    public class CmdShowTab
    {
        private readonly string m_sTabPanel;
        private readonly string m_sTabPage;
        private readonly bool m_bShow;

        /// <summary>Initializes the command.</summary>
        public CmdShowTab(string p_sTabPanel, string p_sTabPage, bool p_bShow)
        {
            m_sTabPanel = p_sTabPanel;
            m_sTabPage = p_sTabPage;
            m_bShow = p_bShow;
        }

        /// <summary>Describes the command.</summary>
        public override string ToString()
        {
            return "CmdShowTab " + m_sTabPanel + " " + m_sTabPage + (m_bShow ? " show" : " hide");
        }
    }
}

namespace Welririx.UI.Web.Net
{
    #region Using

    using System;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Web;
    using System.Web.Configuration;
    using System.Web.Hosting;
    using Welririx.Core.Data;

    #endregion

    /// <summary>Hosts the web root (the folder above the one holding this assembly) in an ASP.NET application domain of this process.</summary>
    public class AppletHost : MarshalByRefObject
    {
        /// <summary>Starts the ASP.NET application domain and opens the database in it.</summary>
        public static AppletHost Start(string p_sDataFile)
        {
            string l_sBin = Path.GetDirectoryName(new Uri(typeof(AppletHost).Assembly.CodeBase).LocalPath);
            AppletHost l_cHost = (AppletHost)ApplicationHost.CreateApplicationHost(typeof(AppletHost), "/", Path.GetDirectoryName(l_sBin));
            l_cHost.Run(a => Database.Open(a[0]), p_sDataFile == null ? null : Path.GetFullPath(p_sDataFile));
            return l_cHost;
        }

        /// <summary>Runs work in the ASP.NET application domain, within a request's context and web.config's culture.</summary>
        public void Run(Action<string[]> p_Work, params string[] p_sArgs)
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("", "", new StringWriter()));
            GlobalizationSection l_cGlobalization = (GlobalizationSection)WebConfigurationManager.GetSection("system.web/globalization");
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo(l_cGlobalization.Culture);
            p_Work(p_sArgs);
        }

        /// <summary>Keeps the host for the life of the process.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
