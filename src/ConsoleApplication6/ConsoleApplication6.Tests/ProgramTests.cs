/*
 * Runs the built C-DOS program as a child dotnet process in a fresh temporary folder, types
 * scripted lines into it and checks both its printed output and the files it leaves there. Each
 * test gets its own folder, so saved documents never carry over between tests. The .dat files are
 * read and written as BinaryWriter length-prefixed strings, the same format the writer tests
 * expect the program to save.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace C_DOS.Tests
{
    public class ProgramTests
    {
        // Starts C-DOS as its users do, in the folder dir, types the lines and returns what it printed.
        static string Run(string dir, params string[] lines)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "ConsoleApplication6.dll"));
            start.WorkingDirectory = dir;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                // All input is sent at once and stdin is closed, so the program reaches end of
                // input after the last line. Reading stdout to the end before waiting keeps a full
                // output pipe from blocking the child.
                process.StandardInput.Write(string.Join("\n", lines) + "\n");
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                return output;
            }
        }

        [Fact]
        public void RootCommands()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string output = Run(dir, "help", "ver", "dir", "clr", "restart", "shutdown", "ver");
            Assert.Contains("| run = run a .dat file(in c#) |", output);
            Assert.Contains("C-DOS Version: 1.0.1", output);
            Assert.Contains(dir + "\n", output);
            Assert.Contains("Clearing Screen", output);
            // The welcome banner must follow the restart message directly.
            Assert.Contains("Rebooting\nWelcome to C-DOS", output);
            Assert.Contains("Shutting down.....", output);
            // Equal first and last positions mean the version printed once, so the ver typed after
            // shutdown was never handled.
            Assert.Equal(output.IndexOf("C-DOS Version:"), output.LastIndexOf("C-DOS Version:"));
            Assert.EndsWith("Closing.....\n", output);
        }

        [Fact]
        public void WriterSaves()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            // The invalid answer maybe makes the save prompt repeat. The answer y saves the first
            // text as doc.dat, and n then declines the second document.
            string output = Run(dir, "edit", "new", "first text", "maybe", "y", "doc.dat", "new", "second text", "n", "exit");
            Assert.Contains("ERROR: Not a correct answer.\nDo you wish to save this Document?", output);
            Assert.Contains("Ok, document not saved.", output);
            // Only doc.dat exists, so answering n wrote nothing.
            Assert.Single(Directory.GetFiles(dir));
            using (BinaryReader file = new BinaryReader(File.OpenRead(Path.Combine(dir, "doc.dat"))))
            {
                Assert.Equal("first text", file.ReadString());
            }
        }

        [Fact]
        public void WriterOpens()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            using (BinaryWriter file = new BinaryWriter(File.Create(Path.Combine(dir, "saved.dat"))))
            {
                file.Write("saved text");
            }
            // The first open retries after missing.dat until saved.dat loads. The second open is
            // answered with exit, and the last exit returns to root so that ver runs there.
            string output = Run(dir, "edit", "help", "open", "missing.dat", "saved.dat", "open", "exit", "exit", "ver");
            Assert.Contains("| open = open a text file       |", output);
            Assert.Contains("ERROR: Directory not found!!!\nEnter the Directory:saved text", output);
            Assert.Contains("Document not opened", output);
            // The writer prompt includes today's date, and the root prompt reappears before the
            // output of ver.
            Assert.Contains("\\DOSWriter:" + DateTime.Today + "\n\\root:C-DOS Version: 1.0.1", output);
        }

        [Fact]
        public void RunsDatFile()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            // The document holds C# source. The run command executes it, so the output must show
            // the evaluated 42.
            string output = Run(dir, "edit", "new", "Console.WriteLine(\"hi \" + (6*7));", "y", "hello.dat", "exit", "run", "hello.dat");
            Assert.EndsWith("Enter Directory:\nhi 42\n", output);
            // A missing file must print an error after the directory prompt.
            Assert.Contains("Enter Directory:\nERROR: ", Run(dir, "run", "missing.dat"));
        }
    }
}
