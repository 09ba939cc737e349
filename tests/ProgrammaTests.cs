using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The WPF program runs a simulation by loading the engine from its own manifest resources
    /// (MainWindow.ExecuteResourceExe): the built RalsaTec.exe must carry it under the name that
    /// Rekenen asks for.
    /// </summary>
    public class ProgrammaTests : IDisposable
    {
        private readonly string map = Path.Combine(Path.GetTempPath(), "programma_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(map, true);
        }

        private static byte[] Resource(string exe, string naam)
        {
            using (PEReader pe = new PEReader(File.OpenRead(exe)))
            {
                MetadataReader md = pe.GetMetadataReader();
                ManifestResource resource = md.ManifestResources.Select(md.GetManifestResource).Single(r => md.GetString(r.Name) == naam);
                PEMemoryBlock blok = pe.GetSectionData(pe.PEHeaders.CorHeader.ResourcesDirectory.RelativeVirtualAddress);
                BlobReader reader = blok.GetReader((int)resource.Offset, blok.Length - (int)resource.Offset);
                return reader.ReadBytes(reader.ReadInt32());
            }
        }

        [Fact]
        public void Het_programma_rekent_met_de_rekenkern_die_het_insluit()
        {
            string exe = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "003_RalsaTec", "bin", "Debug", "net48", "RalsaTec.exe");
            string sim = Path.Combine(map, "project", "c2200", "simulatie");
            Directory.CreateDirectory(sim);
            // The README example without its rain series: storm s_01 from default/ beside the engine.
            string gegevens = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "examples", "project", "simulatie", "gegevens.xml"));
            File.WriteAllText(Path.Combine(sim, "gegevens.xml"), gegevens.Replace("Neerslag_reeks_aan=\"True\"", "Neerslag_reeks_aan=\"False\""));

            Assembly.Load(Resource(exe, "RalsaTec.perceel.exe")).EntryPoint.Invoke(null, new object[] { new[] { sim, "" } });

            Assert.True(File.Exists(Path.Combine(sim, "g_balans_s_01.xml")));
        }
    }
}
