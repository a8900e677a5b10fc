/*
 * Runs a console shell that reads commands in a loop, prints help, version and the working
 * directory, clears the screen, restarts or shuts down, and hosts a one-line text editor. The
 * editor saves and loads files as single length-prefixed strings through BinaryWriter and
 * BinaryReader. Any unrecognised command drops out of both loops to the `run` check, which loads a
 * file in that same format and executes its text as a C# script. Control moves between the shell
 * prompt, the editor prompt and the restart point through labels and goto.
 */
using System;
using System.IO;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;

namespace C_DOS
{
    class Program
    {
        static void Main(string[] args)
        {
            // Declared outside the loops so the `run` check after them can read the last command
            // typed.
            string reply;
            // `restart` jumps back here, so the boot messages print again before the prompt.
            Start:
            while (true)
            {
                Console.WriteLine("Welcome to C-DOS");
                Console.WriteLine("Booting the system.....");
                Console.WriteLine("Loading Main System files.....");
                Console.WriteLine("Done.");
                // Clears at once, so the boot messages are wiped almost as soon as they are
                // written.
                Console.Clear();
                while (true)
                {
                    // DateTime.Today is the current date at midnight, so the time part shown is
                    // always zero.
                    Console.WriteLine(DateTime.Today.ToString());
                    Console.Write("\\root:");
                    reply = Console.ReadLine();

                    if (reply == "help")
                    {
                        Console.WriteLine("==============Help==============");
                        Console.WriteLine("| help = help menu(obviously)  |");
                        Console.WriteLine("| dir = directory of HardDrive |");
                        Console.WriteLine("| edit = C-DOS TextWriter      |");
                        Console.WriteLine("| ver = C-DOS Version          |");
                        Console.WriteLine("| restart = restart C-DOS      |");
                        Console.WriteLine("| shutdown = shutdown C-DOS    |");
                        Console.WriteLine("| clr = clear the screen       |");
                        Console.WriteLine("| run = run a .dat file(in c#) |");
                        Console.WriteLine("================================");
                    }

                    else if (reply == "dir")
                    {
                        Console.WriteLine(Directory.GetCurrentDirectory());
                    }

                    else if (reply == "edit")
                    {
                        Console.WriteLine("Welcome to DOSWriter");
                        Console.WriteLine("Version 1.0.0");

                    // Every editor branch except `exit` and unknown input jumps back here, keeping
                    // the user inside the editor.
                    Writer:
                        Console.Write("\\DOSWriter:");
                        string writerReply = Console.ReadLine();
                        if (writerReply == "help")
                        {
                            Console.WriteLine("==========DOSWriterHelp==========");
                            Console.WriteLine("| help = DOSWriter Help Menu    |");
                            Console.WriteLine("| new = new text file           |");
                            Console.WriteLine("| open = open a text file       |");
                            Console.WriteLine("| exit = exit the writer        |");
                            Console.WriteLine("| clr = Clear the screen        |");
                            Console.WriteLine("|                               |");
                            Console.WriteLine("| Note: Files written in this   |");
                            Console.WriteLine("| writer will be saved in the   |");
                            Console.WriteLine("| '.dat' format.                |");
                            Console.WriteLine("=================================");
                            goto Writer;
                        }

                        else if (writerReply == "new")
                        {
                            Console.Write(">");
                            // A document is a single line; text after the first Enter is not
                            // captured.
                            string newText = Console.ReadLine();
                            // An answer other than `y` or `n` loops back here and asks again
                            // without re-reading the text.
                            Next:
                            Console.WriteLine("Do you wish to save this Document?");
                            Console.Write("[y] or [n]");
                            string newAnswer = Console.ReadLine();
                            if (newAnswer == "y")
                            {
                                Console.WriteLine("Note: Document will be saved in current working directory.");
                                Console.Write("Name for Document:");
                                string newFileName = Console.ReadLine();
                                string directoryNew = Directory.GetCurrentDirectory();
                                // File.Create overwrites any existing file of that name, and
                                // Path.Combine places a relative name in the working directory.
                                using (BinaryWriter newFile = new BinaryWriter(File.Create(Path.Combine(directoryNew, newFileName))))
                                {
                                    // BinaryWriter.Write(string) stores a length prefix before the
                                    // UTF-8 bytes, which is the layout ReadString in `open` and
                                    // `run` expects.
                                    newFile.Write(newText);
                                }
                                goto Writer;
                            }
                            else if (newAnswer == "n")
                            {
                                Console.WriteLine("Ok, document not saved.");
                                goto Writer;
                            }
                            else
                            {
                                Console.WriteLine("ERROR: Not a correct answer.");
                                goto Next;
                            }
                        }

                        else if (writerReply == "open")
                        {
                        open:
                            Console.Write("Enter the Directory:");
                            string openFileName = Console.ReadLine();
                            // Typing `exit` is the only way out of this prompt other than a file
                            // that opens and reads.
                            if (openFileName == "exit")
                            {
                                Console.WriteLine("Document not opened");
                                goto Writer;
                            }
                            try
                            {
                                using (BinaryReader openFile = new BinaryReader(File.Open(openFileName, FileMode.Open)))
                                {
                                    string openText = openFile.ReadString();
                                    Console.WriteLine(openText);
                                }
                            }
                            catch
                            {
                                Console.WriteLine("ERROR: Directory not found!!!");
                                goto open;
                            }
                            goto Writer;
                        }

                        else if (writerReply == "clr")
                        {
                            Console.Clear();
                            goto Writer;
                        }
                        else if (writerReply == "exit")
                        {
                            // `continue` applies to the inner command loop, so leaving the editor
                            // returns to the `\root:` prompt without repeating the boot text.
                            continue;
                        }
                        else if (writerReply == "")
                        {
                            goto Writer;
                        }
                        else
                        {
                            // Any other editor input ends Main, and the program exits.
                            return;
                        }

                    }

                    else if (reply == "ver")
                    {
                        Console.WriteLine("C-DOS Version: 1.0.1");
                    }
                    else if (reply == "restart")
                    {
                        Console.WriteLine("Restarting.....");
                        Console.WriteLine("Ending Processes.....");
                        Console.WriteLine("Rebooting");
                        Console.Beep();
                        // Jumping outside both loops leaves them entirely and starts the boot
                        // sequence again.
                        goto Start;
                    }
                    else if (reply == "shutdown")
                    {
                        Console.WriteLine("Shutting down.....");
                        Console.WriteLine("Ending Processes.....");
                        Console.WriteLine("Closing.....");
                        Console.Beep();
                        return;
                    }
                    else if (reply == "clr")
                    {
                        Console.WriteLine("Clearing Screen");
                        Console.Clear();
                    }
                    else
                    {
                        // Any other input, including `run` and a null reply at end of input,
                        // leaves the inner loop; only `run` does anything after the loops.
                        break;
                    }
                }
                // Reached only after the inner loop breaks, so the outer loop never repeats on its
                // own; restarts come only through the goto.
                break;
            }
            // The check is made once, after both loops, so `run` executes a single script and then
            // Main ends.
            if (reply == "run")
            {
                Console.WriteLine("Enter Directory:");
                string runFileName = Console.ReadLine();
                try
                {
                    // The file must hold a length-prefixed string like those saved by the editor's
                    // `new` command.
                    BinaryReader file = new BinaryReader(File.Open(runFileName, FileMode.Open));
                    string runText = file.ReadString();
                    // The script runs with `System` imported and Wait blocks until it finishes, so
                    // its console output appears before the program exits.
                    CSharpScript.RunAsync(runText, ScriptOptions.Default.WithImports("System")).Wait();
                }
                catch (Exception error)
                {
                    Console.WriteLine("ERROR: " + error.Message);
                }
            }
        }
    }
}
