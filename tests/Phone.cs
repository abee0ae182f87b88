using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using StbImageWriteSharp;
using Xunit;

namespace MyBlackBook.Tests
{
    // Runs the phone stand-in with the app as a process of its own, on a phone of its own: XDG_DATA_HOME in a new
    // folder, so that the isolated store starts empty and a later launch on the same phone sees what was saved.
    internal sealed class Phone : IDisposable
    {
        public string Folder { get; } = Directory.CreateTempSubdirectory("myblackbook-").FullName;

        // Launches the app, gives it the input lines and closes it; returns all that the phone printed.
        public string Run(params string[] lines)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Phone.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.Environment["XDG_DATA_HOME"] = Folder;
            using Process process = Process.Start(start);
            process.StandardInput.Write(string.Concat(lines.Select(line => line + "\n")));
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.True(process.ExitCode == 0, output);
            return output;
        }

        // The page that the phone showed last.
        public static string Screen(string output)
        {
            return output.Substring(output.LastIndexOf("== "));
        }

        // The contacts listed on the page shown last: number, stars and name.
        public static string[] Items(string output)
        {
            return Screen(output).Split('\n').Where(line => line.Length > 0 && char.IsDigit(line[0])).Select(line => line.Split(',')[0]).ToArray();
        }

        public static string[] Add(string first, string last, string phone)
        {
            return new[] { "tap btnAdd", "type txtFirstName " + first, "type txtLastName " + last, "type txtPhoneNumber " + phone, "tap btnSave" };
        }

        // The photo files in the app's isolated store.
        public string[] Photos()
        {
            string store = Path.Combine(Folder, "IsolatedStorage");
            return !Directory.Exists(store) ? new string[0] : Directory.GetFiles(store, "*", SearchOption.AllDirectories).Where(f => Path.GetFileName(f) != "__ApplicationSettings").ToArray();
        }

        // A PNG of random pixels in the phone's folder, for the photo chooser.
        public string Picture(int width, int height)
        {
            byte[] pixels = new byte[width * height * 3];
            new Random(width).NextBytes(pixels);
            string path = Path.Combine(Folder, width + "x" + height + ".png");
            using (FileStream file = File.Create(path))
                new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, file);
            return path;
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
