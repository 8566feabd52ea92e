/*
 * Holds the animal prefabs and icons, and once Init is called shows or hides its own GameObject as
 * the Camera2Animals events on GeneralActions fire.
 */
using UnityEngine;

public class AnimalDatabase : MonoBehaviour 
{
    public GameObject[] AnimalPrefs;
    public Sprite[] AnimalIcons;

    public void Init()
    {
        Velnotia.GeneralActions.Instance.Camera2Animals.OnEnabled += EnableAnimals;
        Velnotia.GeneralActions.Instance.Camera2Animals.OnDisabled += DisableAnimals;
    }

    private void EnableAnimals()
    {
        gameObject.SetActive(true);
    }

    private void DisableAnimals()
    {
        gameObject.SetActive(false);
    }
}
