/// <summary>
/// Adds email and the access token string to the base login user data.
/// </summary>
public class FacebookUserData : LoginUserDataBase
{
    public string email;
    public string AccessToken;
}
