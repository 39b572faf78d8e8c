/*
 * Delegate type for property-changing events, taking a sender and PropertyChangingEventArgs.
 */
namespace Newtonsoft.Json.ObservableSupport
{
    public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
