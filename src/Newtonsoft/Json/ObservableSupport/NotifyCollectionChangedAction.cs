/*
 * Collection change kinds: Add, Remove, Replace, Move and Reset, numbered zero to four.
 */
namespace Newtonsoft.Json.ObservableSupport
{
    public enum NotifyCollectionChangedAction
    {
        Add,
        Remove,
        Replace,
        Move,
        Reset,
    }
}
