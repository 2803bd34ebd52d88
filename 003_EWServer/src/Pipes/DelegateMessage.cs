/*
 * Defines a callback type that receives one reply string and returns nothing.
 */
namespace EW_Server.Pipes
{
    /// <summary>
    /// Any void method taking a single string parameter can be assigned here.
    /// </summary>
    public delegate void DelegateMessage(string Reply);
}
