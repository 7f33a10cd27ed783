/*
 * Hosts the client's services in this process, drives the client's start-up code through
 * reflection, and runs all UI work on one dedicated STA thread that answers modal dialogs
 * automatically. Each test calls TestServices.Start first. On its first call it starts the host,
 * publishes licensing and runs InitializeAOM on the UI thread. On every call it closes open forms,
 * republishes services over a freshly loaded data file, installs the requested license,
 * reinitializes TDE, clears the dialog log and resets the client's static fields. Test
 * parallelization is turned off because the services, the client fields and the dialog log are
 * static state shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using BrariVan.Application.Framework.AOM;
using BrariVan.Core.Configuration;
using BrariVan.Core.Licensing;
using BrariVan.Core.ServiceManagement;
using BrariVan.Services;
using BrariVan.Utility.Common;
using Xunit;
using Client = BrariVan.Application.TechnicianClient.TechnicianClient.TechnicianClient;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrariVan.Application.TechnicianClient.Tests
{
    /// <summary>
    /// A licensing service of the tests: it hands out the license the test sets.
    /// </summary>
    public class TestLicensing : Licensing
    {
        /// <summary>
        /// Settable, so a test chooses what GetLicense returns; TestServices.Start replaces it on
        /// every call.
        /// </summary>
        public License License { get; set; }

        public override License GetLicense()
        {
            return License;
        }
    }

    /// <summary>
    /// The stand-in's services hosted in this process, with the tests' own licensing service.
    /// </summary>
    public static class TestServices
    {
        public const int Port = 18735;
        /// <summary>
        /// One instance is republished on each start, so changing its License property takes effect
        /// without publishing again.
        /// </summary>
        public static readonly TestLicensing Licensing = new TestLicensing();
        /// <summary>
        /// Guards the one-time host start; being static, it holds for the whole test run.
        /// </summary>
        private static bool _isStarted;

        public static ServicesData Data { get; private set; }

        public static string BaseDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// Hosts the services (once), sets the test license and gives the stand-in's own services back.
        /// </summary>
        public static void Start(License license = null)
        {
            // ServicesHost.Start runs only once per process; later calls only refresh what is
            // published.
            if (!_isStarted)
            {
                Data = new ServicesData(Path.Combine(BaseDirectory, "BrariVanServices.Data.xml"));
                ServicesHost.Start(Port, Data);
                _isStarted = true;
                Licensing.License = Licenses.Make();
                ServicesHost.Publish(ServicesNames.Licensing, Licensing);
                // InitializeAOM runs on the UI thread, the same thread every later Ui.Run action
                // uses.
                Ui.Run(() => ClientReflection.Invoke("InitializeAOM"));
            }

            Ui.Run(() =>
            {
                // ToList copies the open forms first, because closing a form removes it from
                // OpenForms during the loop.
                foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                {
                    form.Close();
                }
            });
            // Reloading the data file on every start drops in-memory changes a previous test made;
            // each service below is built anew over the new data.
            Data = new ServicesData(Path.Combine(BaseDirectory, "BrariVanServices.Data.xml"));
            ServicesHost.Publish(ServicesNames.Licensing, Licensing);
            ServicesHost.Publish(ServicesNames.Configuration, new ServicesConfiguration(Data));
            ServicesHost.Publish(ServicesNames.Security, new ServicesSecurity(Data));
            ServicesHost.Publish(ServicesNames.SessionManagement, new ServicesSessionManagement(Data));
            ServicesHost.Publish(ServicesNames.Administration, new ServicesAdministration(Data));
            // A null argument gives the default from Licenses.Make, so a license one test set does
            // not carry over to the next.
            Licensing.License = license ?? Licenses.Make();
            TDE.Initialize(Client.LicensedApplicationName);
            Ui.Reset();
            ResetClient();
        }

        /// <summary>
        /// Puts the client's start-up state back as a new start has it.
        /// </summary>
        private static void ResetClient()
        {
            // Set writes a field if one has that name and otherwise a property; if neither exists
            // it throws, so a renamed client member fails every test.
            foreach (string name in new[] { "_loginId", "_loginPassword", "_domainUser" })
            {
                ClientReflection.Set(name, String.Empty);
            }

            foreach (string name in new[] { "_restart", "_doDirectLogin", "_startWizard", "_suppressSplashScreen", "_enteredInvalidLoginInformation", "BypassWindowsAuthentication" })
            {
                ClientReflection.Set(name, false);
            }

            ClientReflection.Set("_doVerifyServicesAccessibility", true);
            // Set to null rather than false, so this member must accept null.
            ClientReflection.Set("_isWindowsAuthenticationEnabled", null);
            // An empty argument array, as for a start with no command line.
            ClientReflection.Set("ProgramArguments", CommandArguments.Parse(new string[0]));
        }
    }

    public static class Licenses
    {
        /// <summary>
        /// Builds a license with fixed counts of 10 named users, 5 concurrent users and 100 audits.
        /// When tieredTypes is true it adds a TieredTypes item of 1, which the license dialog test
        /// checks for as "TieredTypes: 1".
        /// </summary>
        public static License Make(ProductType productType = ProductType.Enterprise, LicenseType licenseType = LicenseType.Perpetual,
            DateTime? validTo = null, bool tieredTypes = true)
        {
            var items = new List<LicenseItem>
            {
                new LicenseItem(LicenseItemName.NamedUsers, 10),
                new LicenseItem(LicenseItemName.ConcurrentUsers, 5),
                new LicenseItem(LicenseItemName.Audits, 100)
            };
            if (tieredTypes)
            {
                items.Add(new LicenseItem(LicenseItemName.TieredTypes, 1));
            }

            return new License("BV-1234-5678", "Test Company", productType, licenseType, validTo, items);
        }
    }

    /// <summary>
    /// The one UI thread of the tests: a message loop that runs the tests' actions and closes the modal dialogs
    /// they open, keeping their texts.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Created on the UI thread, so Invoke on it runs code there; it stays null until the first
        /// Run starts that thread.
        /// </summary>
        private static Control _invoker;
        /// <summary>
        /// Forms already logged, so a dialog still visible on the next timer tick is neither
        /// recorded nor closed twice.
        /// </summary>
        private static readonly HashSet<Form> _handled = new HashSet<Form>();

        /// <summary>
        /// The texts of the modal dialogs closed so far (title, message and the texts of their controls).
        /// </summary>
        public static readonly List<string> Dialogs = new List<string>();

        /// <summary>
        /// The answer given to the next dialogs.
        /// </summary>
        public static DialogResult Answer = DialogResult.OK;

        /// <summary>
        /// Runs on a dialog before it is closed.
        /// </summary>
        public static Action<Form> OnDialog;

        /// <summary>
        /// Starts the UI thread and blocks until its invoker and dialog timer exist, so the caller
        /// can Invoke at once.
        /// </summary>
        private static void Start()
        {
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                _invoker = new Control();
                _invoker.CreateControl();
                // Every 50 ms the timer scans for new modal dialogs. It ticks whenever this thread
                // pumps messages, including inside a dialog's own ShowDialog loop, which is how a
                // dialog opened by a test action gets closed.
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (sender, e) => CloseDialogs();
                timer.Start();
                ready.Set();
                // Application.Run without a form returns when the loop is exited; the endless loop
                // restarts it so the thread keeps pumping.
                while (true)
                {
                    System.Windows.Forms.Application.Run();
                }
            });
            // Windows Forms needs an STA thread; marking it background keeps it from holding the
            // test process open.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
        }

        public static void Reset()
        {
            // Called from TestServices.Start, so dialogs, the answer and the hook from one test do
            // not reach the next.
            Dialogs.Clear();
            Answer = DialogResult.OK;
            OnDialog = null;
        }

        public static void Run(Action action)
        {
            Run<object>(() =>
            {
                action();
                return null;
            });
        }

        public static T Run<T>(Func<T> function)
        {
            T result = default(T);
            Exception error = null;
            // The lock makes the lazy start happen once even if two threads call Run at the same
            // moment.
            lock (Dialogs)
            {
                if (_invoker == null)
                {
                    Start();
                }
            }

            // Invoke blocks until the function has finished on the UI thread. Its exception is
            // caught there and thrown again on the calling thread, so the test sees it.
            _invoker.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    result = function();
                }
                catch (Exception ex)
                {
                    // Reflection calls wrap the real exception in TargetInvocationException, so
                    // the inner one is kept instead.
                    error = ex is TargetInvocationException ? ex.InnerException : ex;
                }
            }));
            if (error != null)
            {
                // Capture and Throw rethrow with the exception's original stack trace intact.
                ExceptionDispatchInfo.Capture(error).Throw();
            }

            return result;
        }

        /// <summary>
        /// Lets the UI thread handle its messages for a while.
        /// </summary>
        public static void Wait(int milliseconds = 300)
        {
            // The caller's thread sleeps first, then DoEvents processes whatever messages are
            // queued on the UI thread.
            Thread.Sleep(milliseconds);
            Run(() => System.Windows.Forms.Application.DoEvents());
        }

        public static string LastDialog
        {
            // Gives an empty string rather than null when no dialog has been closed, so string
            // checks need no null test.
            get { return Dialogs.LastOrDefault() ?? String.Empty; }
        }

        public static T OpenForm<T>() where T : Form
        {
            // Returns the most recently opened form of type T, or null; the lookup runs on the UI
            // thread, which owns the forms.
            return Run(() => System.Windows.Forms.Application.OpenForms.OfType<T>().LastOrDefault());
        }

        /// <summary>
        /// Collects a control's Text, the string values of non-public instance fields declared on
        /// its own type, and every list view cell text, then recurses into the children. Empty
        /// strings are dropped and the rest joined by newlines. For example, a form titled "A"
        /// holding a label "B" gives "A\nB".
        /// </summary>
        public static string TextOf(Control control)
        {
            var texts = new List<string> { control.Text };
            texts.AddRange(control.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(control)));
            var listView = control as ListView;
            if (listView != null)
            {
                texts.AddRange(listView.Items.Cast<ListViewItem>().SelectMany(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)));
            }

            texts.AddRange(control.Controls.Cast<Control>().Select(TextOf));
            return String.Join("\n", texts.Where(t => !String.IsNullOrEmpty(t)));
        }

        /// <summary>
        /// Handles only visible modal forms not seen before. Their text is logged at once, and the
        /// close is posted with BeginInvoke, so it runs after the timer handler returns.
        /// </summary>
        private static void CloseDialogs()
        {
            foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.Modal && form.Visible && _handled.Add(form))
                {
                    Dialogs.Add(TextOf(form));
                    // OnDialog is copied to a local, so the hook set when the dialog was found is
                    // the one run, even if a test changes it before the posted call.
                    Action<Form> onDialog = OnDialog;
                    form.BeginInvoke((MethodInvoker)(() =>
                    {
                        if (onDialog != null)
                        {
                            onDialog(form);
                        }

                        // Setting DialogResult before Close makes ShowDialog return Answer.
                        form.DialogResult = Answer;
                        form.Close();
                    }));
                }
            }
        }
    }

    /// <summary>
    /// Reaches the start-up steps of the client the way <c>Main</c> does, through reflection on the real methods.
    /// </summary>
    public static class ClientReflection
    {
        /// <summary>
        /// Matches static members of either visibility, since the client's start-up methods and
        /// fields are not all public.
        /// </summary>
        private const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Unwraps TargetInvocationException so tests see the method's own exception and stack. The
        /// bare throw after it is never reached, because Throw always throws.
        /// </summary>
        public static object Invoke(this Type type, string name, params object[] args)
        {
            try
            {
                return type.GetMethod(name, Static).Invoke(null, args);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        public static object Invoke(string name, params object[] args)
        {
            return typeof(Client).Invoke(name, args);
        }

        public static T Field<T>(this object instance, string name)
        {
            // Looks only on the instance's runtime type, so a private field declared in a base
            // class is not found.
            return (T)instance.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(instance);
        }

        public static T Get<T>(string name)
        {
            // Fields are tried first, then properties; the cast to MemberInfo lets ?? combine the
            // two result types.
            MemberInfo member = (MemberInfo)typeof(Client).GetField(name, Static) ?? typeof(Client).GetProperty(name, Static);
            return (T)(member is FieldInfo ? ((FieldInfo)member).GetValue(null) : ((PropertyInfo)member).GetValue(null));
        }

        public static void Set(string name, object value)
        {
            FieldInfo field = typeof(Client).GetField(name, Static);
            if (field != null)
            {
                field.SetValue(null, value);
            }
            else
            {
                typeof(Client).GetProperty(name, Static).SetValue(null, value);
            }
        }
    }
}
