/// <summary>
/// 消息分发器，MainGame 启动时创建一个供游戏模块使用
/// </summary>
public class Messenger
{
}
