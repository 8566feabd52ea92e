/*
 * On Awake, sets the mate's uniform scale to 1.14 when the player is not a boy, and to 0.88
 * otherwise.
 */
using UnityEngine;
public class MateSizeController : MonoBehaviour
{
    readonly Vector3 MALE_SCALE = new Vector3(1.14f, 1.14f, 1.14f);
    readonly Vector3 FEMALE_SCALE = new Vector3(0.88f, 0.88f, 0.88f);

    void Awake()
    {
        transform.localScale = !RpgData.IsPlayerBoy ? MALE_SCALE : FEMALE_SCALE;
    }
}
