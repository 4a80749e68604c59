/*
 * Holds only string constants for member actions: removal, leaving, appointment, accepting a join,
 * promotion and demotion; the class has no behaviour.
 */
using LitJson;
using DG.Tweening;

public class UnionPositionHandler
{
    public const string Kicking = "Kicking";             //开除
    public const string Quit = "quit";                 //退出
    public const string Appoint = "Appoint";             //任命
    public const string AgreeJoin = "AgreeJoin"; 		//同意加入
    public const string Up = "up";          //晋升
    public const string Down = "down";         //降职
}
