/// <summary>
/// Pet kinds are numbered 1 to 7; the other prop kinds start at 100.
/// </summary>
public enum ConfirmMsgType {
    goldFish = 1,
    electricEel = 2,
    turtle = 3,
    octopus = 4,
    starFish = 5,
    shark = 6,
    manta = 7,
    wanted = 100,
    miniShield = 101,
    mercy = 102,
    police = 103,
    protect = 104,
}
