/*
 * Command-line entry point that reads a vCard file into contacts and writes each one to an IB
 * file, returning 0 on success and 1 when the argument count is wrong.
 */
using System;

namespace NokiaIBConverter {
    public class Program {
        public static int Main(string[] args) {
            if (args.Length != 2) {
                Console.Error.WriteLine("usage: NokiaIBConverter <contacts.vcf> <contacts.ib>");
                return 1;
            }
            var contacts = new VcfReader().Read(args[0]);
            // The using block disposes the writer before the written count is reported.
            using (var writer = new IbWriter(args[1])) {
                foreach (var contact in contacts) writer.Write(contact);
            }
            Console.WriteLine("Wrote " + contacts.Count + " contacts to " + args[1]);
            return 0;
        }
    }
}
