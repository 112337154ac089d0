using UnityEngine;

namespace Main
{
    /// <summary>
    /// 场景切换：the city is the view Resources/Scenes/City, put in place by ChangeCity and taken
    /// away by ChangeGame (the run's map is built by the game itself). Changes finish at once.
    /// </summary>
    public class SceneManager
    {
        /// <summary>
        /// The city's root object while the city is up.
        /// </summary>
        public static GameObject city;

        public static void ChangeCity()
        {
            if (city == null)
            {
                city = Object.Instantiate(Resources.Load<GameObject>("Scenes/City"));
                city.name = "City";
            }
        }

        public static void ChangeGame()
        {
            if (city != null)
            {
                Object.Destroy(city);
            }
            city = null;
        }

        public static bool GetIsFinish()
        {
            return true;
        }
    }
}
