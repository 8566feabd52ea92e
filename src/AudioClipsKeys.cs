/*
 * Fixed string keys for sound clips, kept as constants so callers share one spelling. A key's
 * value can differ from its field name: LevelUp holds "holy_sound", and AnimalDie and HeroDie hold
 * the same "hero_die" string.
 */
using UnityEngine;

public class AudioClipsKeys
{
    public const string Jump = "jump";

    public const string Roar = "roar";

    public const string Step = "step";

    public const string Click = "click";

    public const string Claim = "claim";

    public const string Swim = "swim";

    public const string Sweep = "sweep";

    public const string Idle = "idle";

    public const string Attack = "attack";

    public const string Danger = "danger";

    public const string LevelUp = "holy_sound";

    public const string HeroDie = "hero_die";

    public const string Sleeping = "sleeping";
    public const string AnimalDie = "hero_die";

    public const string CoinsDrop = "coins_drop";
    public const string EnemyAttack = "enemy_attack";
    public const string SneakAttack = "sneak_attack";
    public const string SpinningWheel = "spinning_wheel";
    public const string AttackSpecial = "attack_special";
}
