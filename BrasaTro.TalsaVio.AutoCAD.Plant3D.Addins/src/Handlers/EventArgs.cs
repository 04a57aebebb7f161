namespace Handlers
{
    /// <summary>
    /// Carry no data; handlers learn only which of the three events was raised.
    /// </summary>
    internal class FirstEventArgs : System.EventArgs
    {
    }

    internal class SecondEventArgs : System.EventArgs
    {
    }

    internal class ThirdEventArgs : System.EventArgs
    {
    }
}
