/*
 * Promo load states: Unknown, Loading, Complete or Error, numbered zero to three.
 */
namespace MelreDor
{
    public enum PromoState
    {
        Unknown,
        Loading,
        Complete,
        Error
    }
}
