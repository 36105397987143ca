/// <summary>
/// One queued notification: a friend plus the event fields to show.
/// </summary>
public class NotificationItem{

	public FaceBookFriend FBFriend;
	public Greeting BGreeting;
	public BuzzPrize BPrize;
	public BuzzLevelUp BLevelUp;
	public UserOn BUserOn;
	public UserOff BUserOff;

}
