/// <summary>
/// 单例容器：第一次取 Inst 时用 new T() 创建唯一实例。
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T inst;

    public static T Inst
    {
        get
        {
            if (inst == null)
            {
                inst = new T();
            }
            return inst;
        }
    }
}
