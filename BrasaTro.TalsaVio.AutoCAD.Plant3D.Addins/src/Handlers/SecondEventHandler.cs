/*
 * Internal delegate for handlers that take a sender and SecondEventArgs and return nothing.
 */
namespace Handlers
{
    internal delegate void SecondEventHandler(object sender, SecondEventArgs e);
}
