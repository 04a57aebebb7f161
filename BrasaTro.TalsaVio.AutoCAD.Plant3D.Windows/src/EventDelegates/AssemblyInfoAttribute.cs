/*
 * Declares a custom attribute whose single string argument is accepted but never stored.
 */
namespace EventDelegates {
    public class AssemblyInfoAttribute : System.Attribute {
        public AssemblyInfoAttribute(string str) {
        }
    }
}
