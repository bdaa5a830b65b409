namespace Belravio
{
    /// <summary>
    /// 初回アクセス時に生成して Setup を呼ぶシングルトン
    /// </summary>
    public abstract class Singleton<T> where T : Singleton<T>, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                    instance.Setup();
                }
                return instance;
            }
        }

        protected virtual void Setup()
        {
        }
    }
}
