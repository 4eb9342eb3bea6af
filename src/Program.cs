using System;
using System.IO;
using System.Text.RegularExpressions;

namespace parseMap
{
    class Program
    {
        private static void showUsage()
        {
            Console.WriteLine("Syntax: parsemap [-h] <map file>\n");
        }

        static void Main(string[] args)
        {
            string path;
            string result = "";
            bool isCHeader = false;

            switch(args.Length) {
            case 1:
                path = args[0];
                break;
            case 2:
                // Any other first argument is ignored, and assembler output is produced.
                if(args[0].ToLower() == "-h") {
                    isCHeader = true;
                }
                path = args[1];
                break;
            default:
                showUsage();
                return;
            }

            string data = File.ReadAllText(path);

            // Remove all text of the file leading up to the text-section data
            int start = data.IndexOf("*(.text)");
            if(start < 0) {
                Console.Error.WriteLine("No *(.text) section in " + path);
                Environment.ExitCode = 1;
                return;
            }
            data = data.Substring(start);
            // Cuts to the section's header line, which must start with a space before ".text"; the
            // next line skips that header so only symbol lines remain.
            data = data.Substring(data.IndexOf(" .text"));
            data = data.Substring(data.IndexOf("\n") + 1); // skip the line
            // Everything before the "*(.text.*)" marker is kept, so symbols listed after it are
            // never printed.
            int end = data.IndexOf("*(.text.*)");
            if(end < 0) {
                Console.Error.WriteLine("No *(.text.*) marker after the *(.text) section in " + path);
                Environment.ExitCode = 1;
                return;
            }
            data = data.Substring(0, end);

            // Convert multi-line lines to single tab-seperated lines
            data = data.Replace("\t", " "); // Replace tabs with spaces
            // CRLF or LF line endings; tabs were turned into spaces first, so each tab now marks
            // one original line.
            data = data.Replace("\r\n", "\n").Replace("\n", "\t");

            // Parse the text to NASM-friendly or C header format.

            foreach(var p in data.Split('\t')) {
                // Only lines that collapse to exactly "address name" survive; the address is
                // printed as the value and the name as the symbol.
                var a = Regex.Replace(p, " {2,}", " ").Trim().Split(' ');                

                // Make sure the line is valid
                if(a.Length != 2)
                    continue;

                if(isCHeader) {
                    result += String.Format("#define\t{0}\t{1}", a[1],a[0]) + Environment.NewLine;
                } else {
                    result += String.Format("{0}\t=\t{1}", a[1], a[0]) + Environment.NewLine;
                }
            }
            Console.Write(result);

        }
    }
}
