/// <summary>
/// 事件基类：every event sent through NotifierDispense derives from it.
/// </summary>
public class EventsNotify
{
}
