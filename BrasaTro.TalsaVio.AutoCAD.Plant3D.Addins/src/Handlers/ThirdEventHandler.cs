/*
 * Internal delegate for handlers that take a sender and ThirdEventArgs and return nothing.
 */
namespace Handlers
{
    internal delegate void ThirdEventHandler(object sender, ThirdEventArgs e);
}
