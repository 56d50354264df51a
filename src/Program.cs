using System;
using System.IO;
using System.Net;
using System.Diagnostics;
using System.IO.Compression;

namespace CalnoTia
{
    class Program
    {
        static void Main(string[] args)
        {
            // İndirilen dosyanın URL'si
            string downloadUrl = args.Length > 0 ? args[0] : "https://updates.example/cursedkings/ckupdate.zip";

            // İndirilen dosyanın kaydedileceği yol
            string savePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".cursedkings");

            // İndirilen dosyanın kaydedileceği dosya adı ve yolu
            string saveFilePath = Path.Combine(savePath, "ckupdate.zip");

            // ZIP dosyasının çıkartılacağı dizin
            string extractionPath = Path.Combine(savePath);

            // checker.bat dosyasının adı
            string batFileName = "checker.bat";

            try
            {
                // Dizin kontrolü
                if (!Directory.Exists(savePath))
                {
                    // Dizin mevcut değilse oluşturuluyor.
                    Directory.CreateDirectory(savePath);
                }
                else
                {
                    // Dizin zaten mevcutsa silinip sıfırdan oluşturuluyor.
                    Directory.Delete(savePath, true);
                    Console.WriteLine("Eski sürüm silindi.");
                    Directory.CreateDirectory(savePath);
                }

                // Dosyayı indirme
                using (WebClient client = new WebClient())
                {
                    Console.WriteLine("Güncelleme indiriliyor..");
                    // İndirme ilerlemesi için bir event handler ekleyin
                    client.DownloadProgressChanged += WebClient_DownloadProgressChanged;
                    // Dosyayı indir
                    client.DownloadFileTaskAsync(downloadUrl, saveFilePath).Wait();

                    // ZIP dosyasını çıkart
                    if (!Directory.Exists(extractionPath))
                    {
                        Directory.CreateDirectory(extractionPath);
                    }
                    ZipFile.ExtractToDirectory(saveFilePath, extractionPath);
                    Console.WriteLine("ZIP dosyası başarıyla çıkartıldı.");

                    // ZIP dosyasını sil
                    File.Delete(saveFilePath);
                    Console.WriteLine("ZIP dosyası silindi.");

                    // checker.bat dosyasını çalıştır
                    string batFilePath = Path.Combine(extractionPath, batFileName);
                    if (File.Exists(batFilePath))
                    {
                        Process.Start(batFilePath);
                        Console.WriteLine("checker.bat dosyası başarıyla çalıştırıldı.");
                    }
                    else
                    {
                        Console.WriteLine("checker.bat dosyası bulunamadı.");
                    }
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Eğer 1'den fazla terminal varsa Hata yazanı kapatın. Eğer sadece hata alıyorsanız Launcheri kapatıp açın.");
            }
            Console.ReadLine();
        }

        static void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Console.WriteLine(string.Format("İndirme: %{0} Tamamlandı - İndirilen: {1} / {2} byte", e.ProgressPercentage, e.BytesReceived, e.TotalBytesToReceive));
        }
    }
}
