using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Main
{
    /// <summary>
    /// 界面管理：one screen per type, made from its view Resources/UI/&lt;TypeName&gt; on the first
    /// Show and kept (with its state) until it destroys itself. Screens sit under one object per
    /// UILayer, in the layers' order, below the canvas root "UIRoot".
    /// </summary>
    public class UIManager
    {
        static GameObject root;
        static Dictionary<Type, UIBase> uiDict = new Dictionary<Type, UIBase>();
        static List<UIBase> shownList = new List<UIBase>();

        /// <summary>
        /// The screens shown now, in the order they were shown.
        /// </summary>
        public static IReadOnlyList<UIBase> ShownList { get { return shownList; } }

        /// <summary>
        /// Shows the screen at once: made and OnLoad on the first call, then activated and
        /// OnShow(_paramObjects) on every call.
        /// </summary>
        public static void Show<T>(params object[] _paramObjects) where T : UIBase
        {
            UIBase ui = GetUI<T>();
            ui.gameObject.SetActive(true);
            if (!shownList.Contains(ui))
            {
                shownList.Add(ui);
            }
            ui.ManagerShow(_paramObjects);
        }

        /// <summary>
        /// OnHide, then the screen is deactivated; nothing happens for a screen not shown.
        /// </summary>
        public static void Hide<T>() where T : UIBase
        {
            Hide(typeof(T));
        }

        internal static void Hide(Type _type)
        {
            if (!uiDict.TryGetValue(_type, out UIBase ui) || !shownList.Remove(ui))
            {
                return;
            }
            ui.ManagerHide();
            ui.gameObject.SetActive(false);
        }

        /// <summary>
        /// Calls OnFixedUpdate of each shown screen; MainGameProp calls this every frame.
        /// </summary>
        public static void OnFixedUpdate()
        {
            foreach (UIBase ui in shownList.ToArray())
            {
                // A screen hidden or destroyed by an earlier one this frame is skipped.
                if (ui != null && shownList.Contains(ui))
                {
                    ui.ManagerFixedUpdate();
                }
            }
        }

        /// <summary>
        /// Forgets a screen that destroys itself.
        /// </summary>
        internal static void Remove(UIBase _ui)
        {
            shownList.Remove(_ui);
            uiDict.Remove(_ui.GetType());
        }

        static UIBase GetUI<T>() where T : UIBase
        {
            GetRoot();
            Type _type = typeof(T);
            if (uiDict.TryGetValue(_type, out UIBase ui) && ui != null)
            {
                return ui;
            }
            GameObject obj = Object.Instantiate(Resources.Load<GameObject>("UI/" + _type.Name));
            obj.name = _type.Name;
            ui = obj.AddComponent<T>();
            obj.transform.SetParent(root.transform.Find(ui.Layer.ToString()), false);
            uiDict[_type] = ui;
            ui.ManagerLoad();
            return ui;
        }

        /// <summary>
        /// The canvas root with its layer objects; made again (and the screens forgotten) when
        /// the scene that held it is gone.
        /// </summary>
        static void GetRoot()
        {
            if (root != null)
            {
                return;
            }
            uiDict.Clear();
            shownList.Clear();
            root = new GameObject("UIRoot");
            foreach (UILayer layer in Enum.GetValues(typeof(UILayer)))
            {
                new GameObject(layer.ToString()).transform.SetParent(root.transform, false);
            }
        }
    }
}
