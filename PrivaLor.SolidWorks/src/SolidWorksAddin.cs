using Microsoft.Win32;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Base class for SolidWorks-API based addins.
    /// </summary>
    [ComVisible(true)]
    public abstract class SolidWorksAddin : ISolidWorksAddin, ISwAddin, IDocumentEventHandlerManager
    {
        /// <summary>
        /// Each handler here is disposed and the list cleared in DisconnectFromSW, so anything
        /// added after disconnect is never released.
        /// </summary>
        public List<IDocumentsHandler> DocumentsHandlers { get; } = new List<IDocumentsHandler>();
        public List<ISolidWorksEventHandler> SolidWorksHandlers { get; } = new List<ISolidWorksEventHandler>();

        public SolidWorksAddin()
        {
            AppDomain = AppDomain.CurrentDomain;
            // Hooked before any other assembly is needed so dependencies sitting beside this DLL
            // can be resolved; unhooked in DisconnectFromSW.
            AppDomain.AssemblyResolve += AppDomain_AssemblyResolve;
        }

        /// <summary>
        /// Returns the <see cref="SolidWorksAddinAttribute"/> associated with this addin.
        /// </summary>
        protected SolidWorksAddinAttribute GetSolidWorksAddinAttribute() => GetType().GetCustomAttributes(typeof(SolidWorksAddinAttribute), true).FirstOrDefault() as SolidWorksAddinAttribute;

        /// <summary>
        /// The function called by SolidWorks when this addin registers itself in the registry.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterFunction(Type type)
        {
            // Without the attribute nothing is written to the registry and registration reports
            // only to the console, so the add-in will not appear in SolidWorks.
            var swAddinAttribute = type.GetCustomAttributes(typeof(SolidWorksAddinAttribute), true).FirstOrDefault() as SolidWorksAddinAttribute;
            if (swAddinAttribute == null)
            {
                Console.WriteLine("There was a problem registering this dll: SolidWorksAddinAttribute not present");
                return;
            }
            try
            {
                // The doubled braces emit literal braces, giving a key such as Addins\{<guid>};
                // the same format is repeated in UnregisterFunction and must stay identical.
                string keyPath = string.Format(@"SOFTWARE\SolidWorks\Addins\{{{0}}}", type.GUID);
                RegistryKey key = Registry.LocalMachine.CreateSubKey(keyPath);
                // Sets the key's default value to 0.
                key.SetValue(null, 0);
                key.SetValue("Description", swAddinAttribute.Description);
                key.SetValue("Title", swAddinAttribute.Title);
                // Icon Path is written only when given; a null would otherwise be passed to
                // SetValue.
                if (swAddinAttribute.IconPath != null)
                {
                    key.SetValue("Icon Path", swAddinAttribute.IconPath);
                }

                //set whether add-in should be loaded automatically
                keyPath = string.Format(@"SOFTWARE\SolidWorks\AddInsStartup\{{{0}}}", type.GUID);
                // The startup flag lives under CurrentUser while the add-in key lives under
                // LocalMachine, so it applies only to the registering user.
                key = Registry.CurrentUser.CreateSubKey(keyPath);
                // Written as a DWORD, 1 when loading at startup and 0 otherwise.
                key.SetValue(null, Convert.ToInt32(swAddinAttribute.LoadAtStartup), RegistryValueKind.DWord);
            }
            catch (Exception e)
            {
                Console.WriteLine("There was a problem registering this dll: " + e.Message);
            }
        }

        /// <summary>
        /// The function called by SolidWorks when this addin unregisters itself from the registry.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterFunction(Type type)
        {
            try
            {
                string keyPath = string.Format(@"SOFTWARE\SolidWorks\Addins\{{{0}}}", type.GUID);
                // DeleteSubKey throws when the key is absent; the catch then skips the CurrentUser
                // key as well.
                Registry.LocalMachine.DeleteSubKey(keyPath);

                keyPath = string.Format(@"SOFTWARE\SolidWorks\AddInsStartup\{{{0}}}", type.GUID);
                Registry.CurrentUser.DeleteSubKey(keyPath);
            }
            catch (Exception e)
            {
                Console.WriteLine("There was a problem unregistering this dll: " + e.Message);
            }
        }

        /// <summary>
        /// Called at addin startup.
        /// </summary>
        protected abstract bool OnConnectToSolidWorks();

        /// <summary>
        /// Called at addin unloading.
        /// </summary>
        protected abstract bool OnDisconnectToSolidWorks();

        protected AppDomain AppDomain { get; }

        /// <summary>
        /// The cookie that identifies this addin during its communication with SolidWorks.
        /// </summary>
        public int Cookie { get; private set; }

        /// <summary>
        /// Wrapper object around the SolidWorks' application COM object.
        /// </summary>
        public SolidWorksApplication SolidWorksApplication { get; private set; }

        /// <summary>
        /// Command manager being associated with this addin's lifecycle.
        /// </summary>
        public SolidWorksCommandManager CommandManager { get; private set; }

        /// <summary>
        /// Addin's name, specified as a data of the <see cref="SolidWorksAddinAttribute"/>.
        /// </summary>
        public string AddinTitle => GetSolidWorksAddinAttribute().Title;

        /// <summary>
        /// Addin's description, specified as a data of the <see cref="SolidWorksAddinAttribute"/>.
        /// </summary>
        public string AddinDescription => GetSolidWorksAddinAttribute().Description;

        private System.Reflection.Assembly AppDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                // Keeps only the simple name, e.g. "Newtonsoft.Json, Version=..." gives
                // "Newtonsoft.Json".
                string assemblyName = args.Name.Split(',')[0];

                // Only assemblies found as <name>.dll in this assembly's own folder are resolved;
                // everything else returns null so other resolvers can try.
                if( !File.Exists(Path.Combine( Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), assemblyName + ".dll")))
                {
                    //we can't search any folders since we don't want to do any crazy absolute file location stuff, so we'll just ignore the load.
                    return null;
                }

                // Loads by full display name, not by file path.
                return System.Reflection.Assembly.Load(args.Name);
            }
            catch (Exception)
            {
                // A resolve handler must not throw, so any failure is reported as "not found".
                return null;
            }
        }



        /// <summary>
        /// Connects this addin to SolidWorks.
        /// </summary>
        public bool ConnectToSW(object thisSW, int cookie)
        {
            SolidWorksApplication = new SolidWorksApplication((ISldWorks)thisSW);
            Cookie = cookie;

            // Registers this object for command callbacks before the command manager is fetched
            // with the same cookie.
            SolidWorksApplication.SetAddinCallbackInfo(0, this, cookie);
            CommandManager = SolidWorksApplication.GetCommandManager(cookie);
            try
            {
                // Exceptions from the derived class are logged to the Application event log and
                // turn into a failed connect instead of escaping to SolidWorks.
                return OnConnectToSolidWorks();
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry("Application", ex.Message, EventLogEntryType.Error);
                return false;
            }
        }

        /// <summary>
        /// Disconnects this addin from SolidWorks.
        /// </summary>
        public bool DisconnectFromSW()
        {
            // Called first, while handlers, command manager and application are still alive; an
            // exception here skips all the cleanup below.
            bool result = OnDisconnectToSolidWorks();

            // Unregister all handlers
            foreach (var handler in DocumentsHandlers)
            {
                handler.Dispose();
            }
            DocumentsHandlers.Clear();
            foreach (var handler in SolidWorksHandlers)
            {
                handler.Dispose();
            }
            SolidWorksHandlers.Clear();

            // Release/Dispose of the command manager
            CommandManager.Dispose();

            // The application COM object is released only after everything that uses it has been
            // disposed.
            if (Marshal.IsComObject(SolidWorksApplication.COMObject))
                Marshal.ReleaseComObject(SolidWorksApplication.COMObject);
            SolidWorksApplication = null;
            // Unhooked here because the constructor hooked it.
            AppDomain.AssemblyResolve -= AppDomain_AssemblyResolve;

            // Collected twice so objects freed by finalizers in the first pass, including COM
            // wrappers, are released before SolidWorks unloads the add-in.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();

            return result;
        }

        /// <summary>
        /// Gets a document event handler of specified type.
        /// </summary>
        /// <typeparam name="T">Type of an event handler.</typeparam>
        /// <param name="model">Document model to retrieve a handler for.</param>
        public T GetDocumentEventHandler<T>(Model model) where T : class, IDocumentEventHandler
        {
            // SingleOrDefault throws when more than one documents handler of this type was
            // created.
            var handler = DocumentsHandlers.OfType<IDocumentsHandler<T>>().SingleOrDefault();
            if (handler == null)
                return null;
            return handler[model];
        }

        /// <summary>
        /// Creates an event handler for SolidWorks events.
        /// </summary>
        /// <param name="handlerCreationCallback">Function to be called to actually construct a new <see cref="ISolidWorksEventHandler"/>.</param>
        public TSolidWorksHandler CreateSolidWorksEventHandler<TSolidWorksHandler>(Func<TSolidWorksHandler> handlerCreationCallback)
            where TSolidWorksHandler : ISolidWorksEventHandler
        {
            var handler = handlerCreationCallback();
            // Init runs before the handler is added, so a failing Init leaves it out of the list
            // and it will not be disposed.
            handler.Init(this);
            SolidWorksHandlers.Add(handler);
            return handler;
        }

        /// <summary>
        /// Creates an event handler for SolidWorks events.
        /// </summary>
        public TSolidWorksHandler CreateSolidWorksEventHandler<TSolidWorksHandler>()
            where TSolidWorksHandler : ISolidWorksEventHandler, new()
            => CreateSolidWorksEventHandler(() => new TSolidWorksHandler());

        /// <summary>
        /// Creates an event handler for document events.
        /// </summary>
        /// <param name="handlerCreationCallback">Function to be called to actually construct a new <see cref="IDocumentEventHandler"/>.</param>
        public IDocumentsHandler<TDocumentHandler> CreateDocumentsHandler<TDocumentHandler>(Func<TDocumentHandler> handlerCreationCallback)
            where TDocumentHandler : IDocumentEventHandler
        {
            // Created handlers are tracked so DisconnectFromSW disposes them.
            var handler = new DocumentsHandler<TDocumentHandler>(this, handlerCreationCallback);
            DocumentsHandlers.Add(handler);
            return handler;
        }

        /// <summary>
        /// Creates an event handler for document events.
        /// </summary>
        public IDocumentsHandler<TDocumentHandler> CreateDocumentsHandler<TDocumentHandler>()
            where TDocumentHandler : IDocumentEventHandler, new()
            => CreateDocumentsHandler<TDocumentHandler>(() => new TDocumentHandler());
    }
}
