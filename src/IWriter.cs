/*
 * Contract for a sink that receives converted contacts one entry per call.
 */
namespace NokiaIBConverter {
    public interface IWriter {
        void Write(ContactEntry entry);
    }
}
