using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

// Runs the admin tool's screens inside the test process, as its main window does: one STA thread
// with a message loop for all of them. Handlers are called by reflection on that thread, as a click
// calls them. A WinForms timer on the same thread answers every message box the handlers show (the
// next queued answer, else OK / Yes) and notes its text in Messages.
public static class AdminToolUi
{
    public static readonly List<string> Messages = new List<string>();
    public static readonly Queue<DialogResult> Answers = new Queue<DialogResult>();

    static readonly Control ui = StartUiThread();

    /// <summary>The stand-ins' folder on PATH and a service-manager state of the tests' own, for
    /// the screens and for the admin tool the tests start.</summary>
    public static readonly string ScState = TestPaths.NewTempDir("sc");

    static AdminToolUi()
    {
        Environment.SetEnvironmentVariable("PATH", System.IO.Path.Combine(TestPaths.Repo, "stubs", "path") + ":" + Environment.GetEnvironmentVariable("PATH"));
        Environment.SetEnvironmentVariable("SC_STATE", ScState);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { System.IO.Directory.Delete(ScState, true); } catch { } };
    }

    static Control StartUiThread()
    {
        Control control = null;
        var ready = new ManualResetEvent(false);
        var thread = new Thread(() =>
        {
            control = new Control();
            control.CreateControl();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) => AnswerMessageBoxes();
            timer.Start();
            ready.Set();
            Application.Run();
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        ready.WaitOne();
        return control;
    }

    static void AnswerMessageBoxes()
    {
        foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
        {
            Type type = box.GetType();
            string text = (string)type.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            var buttons = (MessageBoxButtons)type.GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            lock (Messages)
            {
                Messages.Add(text);
                box.DialogResult = Answers.Count > 0 ? Answers.Dequeue() : buttons == MessageBoxButtons.YesNo ? DialogResult.Yes : DialogResult.OK;
            }
            box.Close();
        }
    }

    public static T Run<T>(Func<T> work)
    {
        return (T)ui.Invoke(work);
    }

    public static void Run(Action work)
    {
        ui.Invoke(work);
    }

    /// <summary>Creates and shows a screen; its Load handler runs as it would when opened.</summary>
    public static T Open<T>() where T : Form, new()
    {
        lock (Messages)
        {
            Messages.Clear();
            Answers.Clear();
        }
        return Run(() => { var form = new T(); form.Show(); return form; });
    }

    public static void Close(Form form)
    {
        Run(() => form.Close());
    }

    /// <summary>Calls a private event handler of the form, as a click or selection does.</summary>
    public static void Click(Form form, string handler, EventArgs e = null)
    {
        MethodInfo method = form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance);
        try
        {
            Run(() => method.Invoke(form, new object[] { form, e ?? EventArgs.Empty }));
        }
        catch (TargetInvocationException ex)
        {
            throw ex.InnerException;
        }
    }

    /// <summary>Starts a handler that opens a dialog (ShowDialog returns only when it closes).</summary>
    public static void ClickLater(Form form, string handler)
    {
        MethodInfo method = form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance);
        ui.BeginInvoke((Action)(() => method.Invoke(form, new object[] { form, EventArgs.Empty })));
    }

    /// <summary>The open screen of type T, waited for up to 10 s.</summary>
    public static T Find<T>() where T : Form
    {
        for (int i = 0; i < 200; i++)
        {
            T form = Run(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible));
            if (form != null)
                return form;
            Thread.Sleep(50);
        }
        throw new TimeoutException(typeof(T).Name + " did not open");
    }

    /// <summary>A control (or other private field) of the form.</summary>
    public static T Get<T>(Form form, string field)
    {
        return (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    public static void SetText(Form form, string field, string text)
    {
        Run(() => Get<Control>(form, field).Text = text);
    }

    /// <summary>Selects row index of a list, which raises its ItemSelectionChanged handler.</summary>
    public static void Select(Form form, string list, int index)
    {
        Run(() =>
        {
            ListView view = Get<ListView>(form, list);
            view.SelectedItems.Clear();
            view.Items[index].Selected = true;
        });
    }

    /// <summary>The rows of a list as text, its subitems joined with '|'.</summary>
    public static string[] Rows(Form form, string list)
    {
        return Run(() => Get<ListView>(form, list).Items.Cast<ListViewItem>()
            .Select(item => string.Join("|", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray());
    }

    /// <summary>Test data into the screens' database (SqlDataBase.DataBaseName), values @p0, @p1, ...</summary>
    public static void Exec(string sql, params object[] values)
    {
        using (var connection = new System.Data.SQLite.SQLiteConnection(CmGatewayManager.Class.SqlDataBase.DataBaseName))
        using (var command = new System.Data.SQLite.SQLiteCommand(sql, connection))
        {
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            connection.Open();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>The rows of a select on the screens' database, columns joined with '|'.</summary>
    public static string[] Query(string sql)
    {
        var select = new CmGatewayManager.Class.SqlDataBase.SelectStruct { SQLString = sql };
        CmGatewayManager.Class.SqlDataBase.ChoiceDbSelect(ref select, CmGatewayManager.Class.SqlDataBase.DataBaseName);
        return select.ResultSQL.Select(row => string.Join("|", row)).ToArray();
    }

    public static string[] TakeMessages()
    {
        lock (Messages)
        {
            string[] taken = Messages.ToArray();
            Messages.Clear();
            return taken;
        }
    }
}
