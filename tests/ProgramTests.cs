using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Xunit;

namespace CalnoTia.Tests
{
    public class ProgramTests
    {
        // Runs the built program as the launcher does, with its ApplicationData in the given folder.
        static string Run(string home, string url)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.ArgumentList.Add("CalnoTia.dll");
            start.ArgumentList.Add(url);
            start.Environment["XDG_CONFIG_HOME"] = home;
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        // Makes an update ZIP beside the home folder and returns its file:// URL.
        static string Zip(string home, bool withChecker)
        {
            string path = home + ".zip";
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                using (var data = new StreamWriter(zip.CreateEntry("data.txt").Open()))
                    data.Write("new");
                if (withChecker)
                {
                    ZipArchiveEntry checker = zip.CreateEntry("checker.bat");
                    checker.ExternalAttributes = 0x1ED << 16;
                    using (var script = new StreamWriter(checker.Open()))
                        script.Write("#!/bin/sh\ntouch \"$(dirname \"$0\")/ran\"\n");
                }
            }
            return new Uri(path).AbsoluteUri;
        }

        [Fact]
        public void UpdateReplacesOldVersionAndStartsChecker()
        {
            string home = Directory.CreateTempSubdirectory().FullName;
            string url = Zip(home, true);
            Run(home, url);
            string folder = Directory.GetDirectories(home).Single();
            string InFolder(string name) => Path.Combine(folder, name);
            File.WriteAllText(InFolder("old.txt"), "old");

            string output = Run(home, url);

            Assert.Contains("Eski sürüm silindi.", output);
            Assert.False(File.Exists(InFolder("old.txt")));
            Assert.Contains("İndirme: %", output);
            Assert.Equal("new", File.ReadAllText(InFolder("data.txt")));
            Assert.False(File.Exists(InFolder("ckupdate.zip")));
            Assert.Contains("checker.bat dosyası başarıyla çalıştırıldı.", output);
            for (int i = 0; i < 50 && !File.Exists(InFolder("ran")); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(InFolder("ran")));
        }

        [Fact]
        public void UpdateWithoutCheckerSaysItIsMissing()
        {
            string home = Directory.CreateTempSubdirectory().FullName;

            string output = Run(home, Zip(home, false));

            Assert.Contains("checker.bat dosyası bulunamadı.", output);
            Assert.DoesNotContain("Eski sürüm silindi.", output);
        }

        [Fact]
        public void FailedDownloadGivesAdviceAndExtractsNothing()
        {
            string home = Directory.CreateTempSubdirectory().FullName;

            string output = Run(home, new Uri(home + ".zip").AbsoluteUri);

            Assert.Contains("Launcheri kapatıp açın.", output);
            Assert.DoesNotContain("ZIP dosyası başarıyla çıkartıldı.", output);
        }
    }
}
