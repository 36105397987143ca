/*
 * Holds a social-login user profile as plain public fields. Each field's attribute binds it to a
 * snake_case JSON key, so a LitJson reader or writer can map it to and from text.
 */
using LitJson;

public class FacebookUserData 
{
	[JsonProperty(PropertyName = "service_user_id")]
	public string ServiceUserId;

	/// <summary>
	/// This is nullable, so a missing provider id stays null rather than reading as zero.
	/// </summary>
	[JsonProperty(PropertyName = "service_provider_id")]
	public int? ServiceProviderId;

	[JsonProperty(PropertyName = "access_token")]
	public string AccessToken;

	[JsonProperty(PropertyName = "name")]
	public string Name;

	[JsonProperty(PropertyName = "first_name")]
	public string FirstName;

	[JsonProperty(PropertyName = "last_name")]
	public string LastName;

	[JsonProperty(PropertyName = "email")]
	public string Email;

	[JsonProperty(PropertyName = "username")]
	public string Username;

	[JsonProperty(PropertyName = "gender")]
	public string Gender;

	/// <summary>
	/// The date of birth is kept as raw text, and no date parsing is done here.
	/// </summary>
	[JsonProperty(PropertyName = "dob")]
	public string Dob;
}
