using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ExcelStandIn;
using WebServiceStandIn;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace zalvitec.Tests
{
    [CollectionDefinition("AddIn")]
    public class AddInCollection : ICollectionFixture<AddInFixture>
    {
    }

    /// <summary>
    /// The web service stand-in, and the Excel stand-in's window with the add-in loaded as the
    /// README's start command loads it, on a UI thread of its own. Dialogs are answered, never
    /// waited on.
    /// </summary>
    public class AddInFixture : IDisposable
    {
        public static readonly string DataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
        readonly StandInServer server = new StandInServer(DataDir);
        public HostWindow Window;
        public bool PromptedForCredentials;
        readonly System.Collections.Generic.HashSet<Form> dialogs = new System.Collections.Generic.HashSet<Form>();

        public AddInFixture()
        {
            server.Start();
            string service = "http://127.0.0.1:" + server.Port;
            var shown = new ManualResetEventSlim();
            var ui = new Thread(() =>
            {
                System.Windows.Forms.Application.ThreadException += (s, e) => Console.Error.WriteLine("UIEX " + e.Exception);
                Window = Host.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zalvitec.dll"), null,
                    "APIkey=", "APISecret=", "RequestIntervalSec=0", "UseProxy=True", "ProxyHost=127.0.0.1", "ProxyPort=" + server.Port,
                    "TwitterAPI_searchUrl=" + service + "/2/tweets/search/recent", "Facebook_graphUrl=" + service + "/v3.2/",
                    "TwitterAPI_consumerKey=demo-twitter-key", "TwitterAPI_consumerSecret=demo-twitter-secret", "Facebook_access_token=demo-token");
                Window.Shown += (s, e) => shown.Set();
                System.Windows.Forms.Application.Run(Window);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();

            Answer<FormApiKey>(form =>
            {
                PromptedForCredentials = true;
                Find<TextBox>(form, "txtApiKey").Text = "demo-key";
                Find<TextBox>(form, "txtApiSecret").Text = "demo-secret";
                Click(form, "btnSave");
            });
            Assert.True(shown.Wait(30000));
        }

        public Excel.Application Excel => Window.Application;

        public Excel.Worksheet ActiveSheet => (Excel.Worksheet)Excel.ActiveSheet;

        public void OnUi(Action action) => Window.Invoke(action);

        public T OnUi<T>(Func<T> func) => (T)Window.Invoke(func);

        /// <summary>Runs an action that opens a modal dialog; the test answers the dialog, then waits for the task.</summary>
        public Task Begin(Action action) => Task.Run(() => OnUi(action));

        /// <summary>Waits for the open form of that type (and title); message boxes only when asked for.</summary>
        public T WaitFor<T>(string title = null, bool messageBox = false, int seconds = 30) where T : Form
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < until)
            {
                T form = null;
                try
                {
                    form = System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (title == null || f.Text == title) && (f.GetType().Name == "MessageBoxForm") == messageBox);
                }
                catch (InvalidOperationException)
                {
                }
                if (form != null && form.IsHandleCreated)
                {
                    dialogs.Add(form);
                    return form;
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException("no " + typeof(T).Name + " " + title);
        }

        /// <summary>Answers the form on its own thread without waiting, as the answer may open another dialog.</summary>
        public void Answer<T>(Action<T> answer, string title = null) where T : Form
        {
            var form = WaitFor<T>(title);
            form.BeginInvoke(new Action(() => answer(form)));
        }

        public R Read<T, R>(Func<T, R> read) where T : Form
        {
            var form = WaitFor<T>();
            return (R)form.Invoke(new Func<R>(() => read(form)));
        }

        /// <summary>Answers the message box with that caption.</summary>
        public void AnswerMessage(string caption, DialogResult result = DialogResult.OK)
        {
            var box = WaitFor<Form>(caption, true);
            box.BeginInvoke(new Action(() => box.DialogResult = result));
        }

        public static T Find<T>(Control root, string name) where T : Control => (T)root.Controls.Find(name, true).Single();

        /// <summary>Clicks a button as the user does, whether or not its form is on screen.</summary>
        public static void Click(Control root, string name)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Find<Control>(root, name), new object[] { EventArgs.Empty });
        }

        public void ClickPane(string button) => OnUi(() => Click(Globals.ThisAddIn.AnalysisPane, button));

        public DataGridView PaneGrid => Find<DataGridView>(Globals.ThisAddIn.AnalysisPane, "gridResults");

        /// <summary>Writes the texts into column A from row 1 and selects them.</summary>
        public void SelectTexts(params string[] texts)
        {
            OnUi(() =>
            {
                var sheet = (Excel.Worksheet)Excel.Sheets.Add();
                for (int i = 0; i < texts.Length; i++)
                {
                    sheet.Cells[i + 1, 1] = texts[i];
                }
                Window.SelectRange("A1:A" + texts.Length);
            });
        }

        public void RunAnalysis(params string[] texts)
        {
            SelectTexts(texts);
            OnUi(() => Window.ClickRibbon("btnRunAnalysis"));
            WaitForRun();
        }

        public static string Text(Excel.Worksheet sheet, string address) => sheet.Range[address].Text;

        public static int Fill(Excel.Worksheet sheet, string address) => Convert.ToInt32(sheet.Range[address].Interior.Color);

        /// <summary>Waits for the add-in's worker thread, then for the pane updates it posted.</summary>
        public void WaitForRun()
        {
            Assert.True(Globals.ThisAddIn.AnalysisThread.Join(60000));
            OnUi(() => { });
            OnUi(() => { });
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The add-in leaves its dialogs undisposed: dispose them on their threads, as Mono's
        /// finalizer thread fails on forms that had an owner.
        /// </summary>
        public void Dispose()
        {
            foreach (var form in dialogs.Where(f => !f.IsDisposed))
            {
                try
                {
                    form.Invoke(new Action(form.Dispose));
                }
                catch (InvalidOperationException)
                {
                    form.Dispose();
                }
            }
            OnUi(Window.Close);
            server.Stop();
        }
    }
}
