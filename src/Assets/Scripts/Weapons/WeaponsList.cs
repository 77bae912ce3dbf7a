/*
 * Queries over a weapon collection: Get throws when two weapons match T, and GetMostPowerful picks
 * the highest Level among weapons with ammunition or any Coldarms, throwing when none qualify.
 */
using System.Collections.Generic;
using System.Linq;

public static class WeaponsListExtensions
{
    public static bool Has<T>(this IEnumerable<Weapon> weapons) where T : Weapon
    {
        return weapons.Any(w => w is T);
    }

    public static T Get<T>(this IEnumerable<Weapon> weapons) where T : Weapon
    {
        return (T) weapons.SingleOrDefault(w => w is T);
    }

    public static Weapon GetMostPowerful(this IEnumerable<Weapon> weapons)
    {
        return
            weapons.Where(w => w.Rounds + w.Magazine > 0 || w is Coldarms)
                .OrderByDescending(w => w.Level)
                .First();
    }
}
