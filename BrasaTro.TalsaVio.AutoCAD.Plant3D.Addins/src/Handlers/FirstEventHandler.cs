/*
 * Internal delegate for handlers that take a sender and FirstEventArgs and return nothing.
 */
namespace Handlers
{
    internal delegate void FirstEventHandler(object sender, FirstEventArgs e);
}
