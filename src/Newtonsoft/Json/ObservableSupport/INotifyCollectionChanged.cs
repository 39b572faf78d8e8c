/*
 * Contract for types that expose a CollectionChanged event of NotifyCollectionChangedEventHandler.
 */
namespace Newtonsoft.Json.ObservableSupport
{
    public interface INotifyCollectionChanged
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
