/*
 * The count of users online, read from "users_online" as a plain int.
 */
using LitJson;

public class UsersOnline
{
    [JsonProperty(PropertyName = "users_online")]
    public int UsersOnlineNumber;
}
