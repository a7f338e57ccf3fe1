/*
 * Holds one contact's first and last name plus three phone-number arrays, which the reader fills
 * and the writer lays out.
 */
namespace NokiaIBConverter {
    public class ContactEntry {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string[] PhoneNumber { get; set; }
        public string[] PhoneNumber2 { get; set; }
        public string[] PhoneNumber3 { get; set; }
    }
}
