/*
 * Picks a random localized default name.
 */
using UnityEngine;
using Peldaria;

namespace Jalvezo.Common
{
    public static class DefaultName
    {
        private static readonly string DefaultNameKeyPrefix = "default_name_";
        private static readonly int DefaultNameCount = 10;

        public static string GetDefaultName()
        {
            // The int Range excludes 10, so keys end in 0 to 9.
            return Localizer.Translate(DefaultNameKeyPrefix + Random.Range(0, DefaultNameCount));
        }
    }
}
