public class LoginUserDataBase
{
    public string uid;
    public string nick;
    public string gender;
}
