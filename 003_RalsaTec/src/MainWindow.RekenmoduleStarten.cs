/*
 * Loads a named embedded resource of the running assembly as a .NET assembly and runs its entry
 * point in-process, passing the active simulation folder and the pipe name. When the invoked code
 * throws, the failure is logged in that folder and VoortgangSimulatie is added to Mislukt.
 */
using MahApps.Metro.Controls;
using Microsoft.Win32;
using System;
using System.IO;
using System.IO.Compression;
using Microsoft.Maps.MapControl.WPF;
using System.IO.Pipes;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Executes the resource exe.
        /// </summary>
        public void ExecuteResourceExe(object ResourceName)
        {
            using (Stream myStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceName.ToString()))
            {

                // A null stream means no resource has that name, so the method returns without
                // running anything.
                if (myStream != null)
                {
                    byte[] myAssemblyBytes = new byte[myStream.Length];
                    myStream.Read(myAssemblyBytes, 0, myAssemblyBytes.Length);
                    try
                    {
                        Assembly myAssembly = Assembly.Load(myAssemblyBytes);
                        // Runs synchronously on the calling thread and passes exactly two
                        // arguments: the simulation path, then PipeNaam.
                        myAssembly.EntryPoint.Invoke(null, new object[] { new string[] { ViewModel.Static.Instellingen.ActieveSimulatie.Pad, PipeNaam } });
                        return;
                    }
                    catch (TargetInvocationException ex)
                    {
                        myAssemblyBytes = null;
                        #region Foutafhandeling
                        string logbestand = Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, @"log_ui.txt");
                        // TargetInvocationException wraps whatever the entry point threw, so the
                        // inner exception holds the actual error.
                        string[] melding = { ex.Source, ex.Message, ex.InnerException.Source, ex.InnerException.Message };
                        // WriteAllLines replaces any earlier log_ui.txt rather than appending to
                        // it.
                        File.WriteAllLines(logbestand, melding);
                        Mislukt.Add(VoortgangSimulatie);
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        #endregion
                        return;
                    }
                }
            }
        }
    }
}
