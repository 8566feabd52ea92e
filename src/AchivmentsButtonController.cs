/*
 * Shows one badge as a button. On Start it sets the Image sprite from BadgeData and dims it to 0.3
 * alpha unless the badge is completed. A click hides the achievements list, opens the details
 * panel and passes it the badge with its completion state.
 */
using Velnotia;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class AchivmentsButtonController : AbstractButton
{
	[HideInInspector] public BadgeData BadgeData;
	private Image _image;

	private void OnEnable()
	{
		base.OnEnable();
	}

	private void Awake()
	{
		_image = GetComponent<Image>();
	}

	private void Start()
	{
		SetupView();
	}

	/// <summary>
	/// Must run before Start, since SetupView reads BadgeData.image and BadgeData.type.
	/// </summary>
	public void SetBadgeData(BadgeData data)
	{
		BadgeData = data;
	}

	public override void OnBtnClick()
	{
		var isCompleted = IsMissionCompleted();

		CharacterWindowUIController.Instance.AchievementsWindow.SetActive(false);
		CharacterWindowUIController.Instance.AchievementDetails.SetActive(true);
		AchivmentController.Instance.SetDescription(BadgeData, isCompleted);
	}

	private bool IsMissionCompleted()
	{
		return BadgesController.Instance.IsCompleted(BadgeData.type);
	}

	public void SetupView()
	{
		var isCompleted = IsMissionCompleted();
		
		_image.sprite = BadgeData.image;
		_image.color = new Color(_image.color.r, _image.color.g, _image.color.b, isCompleted ? 1 : 0.3f);
	}
}
