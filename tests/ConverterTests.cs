/*
 * Tests the conversion from vCard to IB through the program's exit codes and output size, the
 * reader's extraction of names and numbers, and the writer's fixed-size byte layout. Each test
 * works on its own temporary files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace NokiaIBConverter {
    public class ConverterTests {
        /// <summary>
        /// Writes the text to a fresh temporary file and returns its path so the reader can load
        /// it.
        /// </summary>
        private static string TempFile(string text) {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void MainConvertsCardsWithNumbers() {
            string vcf = TempFile("BEGIN:VCARD\nN:Doe;John\nTEL:1\nEND:VCARD\n"
                + "BEGIN:VCARD\nFN:No Number\nEND:VCARD\n"
                + "BEGIN:VCARD\nFN:Ann Lee\nTEL:2\nEND:VCARD\n");
            string ib = Path.GetTempFileName();
            Assert.Equal(0, Program.Main(new[] { vcf, ib }));
            // Only the two cards with a TEL line are written, so a 580-byte header plus two
            // 592-byte records gives 1764 bytes.
            Assert.Equal(580 + 2 * 592, new FileInfo(ib).Length);
            // A single argument takes the usage path and returns a non-zero code.
            Assert.NotEqual(0, Program.Main(new[] { vcf }));
        }

        [Fact]
        public void ReaderTakesNamesAndFirstThreeNumbers() {
            string vcf = TempFile("BEGIN:VCARD\r\nN:Doe;John;;;\r\nFN:Other Name\r\nNOTE:Hotel check-in: Monday\r\nTEL;TYPE=CELL:+1\r\nTEL:2\r\nTEL:3\r\nTEL:4\r\nEND:VCARD\r\n"
                + "BEGIN:VCARD\nFN:Ann Lee Smith\nTEL:5\nEND:VCARD\n"
                + "BEGIN:VCARD\nN:Skip;Me\nEND:VCARD\n");
            var contacts = new VcfReader().Read(vcf);
            // The third card has no TEL line, so only two contacts come back.
            Assert.Equal(2, contacts.Count);
            var john = contacts[0];
            // The N field takes precedence over FN and supplies the given name and family name in
            // swapped order.
            Assert.Equal(("John", "Doe"), (john.FirstName, john.LastName));
            // Only the first three TEL values are kept, one per array, and the TYPE parameter is
            // dropped from the number.
            Assert.Equal(new[] { "+1", "2", "3" }, john.PhoneNumber.Concat(john.PhoneNumber2).Concat(john.PhoneNumber3));
            // Without N, the FN text is split on spaces and only the first two words are used.
            Assert.Equal(("Ann", "Lee"), (contacts[1].FirstName, contacts[1].LastName));
            Assert.Equal(new[] { "5" }, contacts[1].PhoneNumber);
            Assert.Null(contacts[1].PhoneNumber2);
        }

        [Fact]
        public void WriterLaysOutHeaderAndRecords() {
            string ib = Path.GetTempFileName();
            string longName = new string('a', 70), longNumber = new string('9', 40);
            using (var writer = new IbWriter(ib)) {
                writer.Write(new ContactEntry { FirstName = "First", LastName = "Last",
                    PhoneNumber = new[] { longNumber }, PhoneNumber2 = new[] { "2" }, PhoneNumber3 = new[] { "3" } });
                writer.Write(new ContactEntry { FirstName = longName });
            }
            byte[] bytes = File.ReadAllBytes(ib);
            Assert.Equal(580 + 2 * 592, bytes.Length);
            // The header in this output is all zero bytes.
            Assert.All(bytes.Take(580), b => Assert.Equal(0, b));
            byte[] first = bytes.Skip(580).Take(592).ToArray(), second = bytes.Skip(580 + 592).ToArray();
            // Decodes a fixed-width slot as UTF-8 and strips its zero padding.
            Func<byte[], int, int, string> slot = (record, offset, length) => Encoding.UTF8.GetString(record, offset, length).TrimEnd('\0');
            Assert.Equal(new byte[] { 0x38, 0x02 }, first.Take(2));
            Assert.Equal(new byte[] { 0x38, 0x02 }, second.Take(2));
            // First and last name are joined by one space in the 64-byte slot at offset 2.
            Assert.Equal("First Last", slot(first, 2, 64));
            // Number slots are 32 bytes at offsets 66, 98 and 130, so the 40-digit number is cut
            // to 32.
            Assert.Equal((longNumber.Substring(0, 32), "2", "3"), (slot(first, 66, 32), slot(first, 98, 32), slot(first, 130, 32)));
            // A name longer than the slot is truncated to 64 bytes.
            Assert.Equal(longName.Substring(0, 64), slot(second, 2, 64));
            // With no last name and no numbers, every byte after the name slot stays zero.
            Assert.All(second.Skip(66), b => Assert.Equal(0, b));
        }
    }
}
