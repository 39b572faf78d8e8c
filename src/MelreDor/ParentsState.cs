/*
 * Parents load states: Unknown, Loading, Complete or Error, numbered zero to three.
 */
namespace MelreDor
{
    public enum ParentsState
    {
        Unknown,
        Loading,
        Complete,
        Error
    }
}
