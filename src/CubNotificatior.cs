/*
 * Builds the repeating local reminders for the cubs. With no cubs GetNotifications returns an
 * empty list; otherwise it returns one hunger reminder and one play reminder. Each reminder's
 * localized title and body come from keys picked by whether there is exactly one cub.
 * ScheduleNotification turns a title, body, first delay and repeat interval into a built
 * Notification, taking the current NextId and advancing it.
 */
using System;
using System.Collections.Generic;
using Velnotia.Notifications;
using I2.Loc;

public class CubNotificatior : Notificator {
	/// <summary>
	/// Each call uses NextId and then increments it, so the two reminders from one GetNotifications
	/// call get consecutive ids. Every reminder is built as repeating with auto-cancel on, and with
	/// the same small and large icons.
	/// </summary>
	private Notification ScheduleNotification(string title, string body, TimeSpan delay, TimeSpan repeatEvery) {
		int notificationId = NextId++;
		NotificationBuilder builder = new NotificationBuilder(notificationId, title, body);
		builder.setDelay(delay);
		builder.setRepeating(true);
		builder.setInterval(repeatEvery);
		builder.setAutoCancel(true);
		builder.setSmallIcon(SMALL_ICON);
		builder.setLargeIcon(LARGE_ICON);
		builder.setDefaults(-1);
		return builder.build();
	}

	public override List<Notification> GetNotifications() {
		List<Notification> notifications = new List<Notification>();

		int[] cubIds = CubSystem.GetCubIds();
		// With no cubs the list comes back empty, so nothing is scheduled and no log line is
		// written.
		if(cubIds.Length == 0)
			return notifications;

		UnityLogger.Log.Info("Scheduling notification for cubs");

		// custom delay must be after first repeat
		TimeSpan hungerFirstDelay = new TimeSpan(24, 0, 0);
		TimeSpan hungerNoticeRepeatTime = new TimeSpan(24, 0, 0);

		// Any count other than one picks the plural keys; zero never gets here because of the
		// early return. Example: one cub gives GeneralCubNameNotifKey, two give
		// GeneralCubsNameNotifKey.
		string cubNameKey = (cubIds.Length != 1) ? "GeneralCubsNameNotifKey" : "GeneralCubNameNotifKey";
		string cubHungryKey = (cubIds.Length != 1) ? "GeneralCubsHungryNotifKey" : "GeneralCubHungryNotifKey";

		string cubHungryText = ScriptLocalization.Get(cubHungryKey);
		string cubNameText = ScriptLocalization.Get(cubNameKey);

		// The title joins the localized name and hunger texts with one space; the same name text
		// is reused for the play title below.
		string title = cubNameText + " " + cubHungryText;

		string descriptionKey =(cubIds.Length != 1) ? "ManyHungryNotifDescKey" : "OneHungryNotifDescKey";
		string description = ScriptLocalization.Get(descriptionKey);

		// The hunger reminder first fires after 24 h and then every 24 h.
		notifications.Add(ScheduleNotification(title, description, hungerFirstDelay, hungerNoticeRepeatTime));

		TimeSpan playFirstDelay = new TimeSpan(24, 0, 0);
		TimeSpan playNoticeRepeatTime = new TimeSpan(12, 0, 0);

		string cubPlayWithMe = (cubIds.Length != 1) ? "GeneralCubsPlayNotifKey" : "GeneralCubPlayNotifKey";
		string playKeyText = ScriptLocalization.Get(cubPlayWithMe);

		string playTitle = cubNameText + " " + playKeyText;
		string descriptionPlayKey = (cubIds.Length != 1) ? "ManyPlayNotifDescKey" : "OnePlayNotifDescKey";
		string descriptionPlay = ScriptLocalization.Get(descriptionPlayKey);

		// The parameter order is delay, then interval, so this reminder first fires after 24 h and
		// then repeats every 12 h.
		notifications.Add(ScheduleNotification(playTitle, descriptionPlay, playFirstDelay, playNoticeRepeatTime));
		return notifications;
	}
}
