using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PlayerLoop;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays the game as the host does: starts it, steps frames, and clicks what is shown.
    /// </summary>
    static class TestGame
    {
        public static ReadAndWriteFiles Save => ReadAndWriteFiles.Inst;

        public static PlayerAI Hero => InteractionManager.Inst.follow;

        /// <summary>The monsters of the run still living.</summary>
        public static List<DeadmanAI> Alive => MapManager.Inst.DeadmanList.Where(d => d != null && d.HP > 0).ToList();

        public static T Shown<T>() where T : UIBase => UIManager.ShownList.OfType<T>().FirstOrDefault();

        /// <summary>A click as the event system sends it: refused while the button is not interactable.</summary>
        public static void Click(UIBase _ui, string _path) => _ui.GetComponent<Button>(_path).OnPointerClick(new PointerEventData());

        public static string TextAt(UIBase _ui, string _path) => _ui.GetComponent<Text>(_path).text;

        /// <summary>
        /// A pointer event ("down", "drag" or "up") at screen position _pos, sent as the host's
        /// down/drag/up sends it: to each handler on the object at _path.
        /// </summary>
        public static void Pointer(UIBase _ui, string _path, string _kind, Vector2 _pos)
        {
            var data = new PointerEventData { position = _pos };
            foreach (IEventSystemHandler handler in _ui.Find(_path).GetComponents<IEventSystemHandler>())
            {
                if (_kind == "down" && handler is IPointerDownHandler down) { down.OnPointerDown(data); }
                if (_kind == "drag" && handler is IDragHandler drag) { drag.OnDrag(data); }
                if (_kind == "up" && handler is IPointerUpHandler up) { up.OnPointerUp(data); }
            }
        }

        /// <summary>Steps until _done holds (at most _max frames); no message may have thrown.</summary>
        public static void StepUntil(Func<bool> _done, int _max = 600)
        {
            for (int i = 0; i < _max && !_done(); i++)
            {
                FrameDriver.Step();
            }
            Assert.Empty(FrameDriver.Errors);
            Assert.True(_done());
        }

        /// <summary>Steps _n frames; no message may have thrown.</summary>
        public static void Steps(int _n)
        {
            FrameDriver.Steps(_n);
            Assert.Empty(FrameDriver.Errors);
        }

        /// <summary>
        /// Starts the game as the host does and steps until UIMain is shown; _newPlayer wipes the
        /// save first. The screens left by an earlier test are hidden first (while their run is still
        /// there), so they detach their listeners; then a run left is ended as the game ends one, so
        /// its units leave InteractionManager's pool.
        /// </summary>
        public static UIMain StartCity(bool _newPlayer = true)
        {
            foreach (UIBase ui in UIManager.ShownList.ToArray())
            {
                try { ui.Hide(); } catch { }
            }
            if (InteractionManager.Inst.follow != null || !GameProp.Inst.isMain)
            {
                try { GameProp.Inst.ExitGame(); } catch { }
            }
            FrameDriver.Reset();
            if (_newPlayer)
            {
                PlayerPrefs.DeleteAll();
            }
            UIProp.Inst.startScene = "City";
            UnityEngine.Random.InitState(7);
            new GameObject("Main").AddComponent<MainGameProp>();
            StepUntil(() => Shown<UIMain>() != null);
            return Shown<UIMain>();
        }

        /// <summary>Starts the game with a new save and presses start: the run's first skill choice is up when the loading ends.</summary>
        public static UISkillChoose StartRun()
        {
            Click(StartCity(), "gameBtu/startGameBtu");
            StepUntil(() => Shown<UILoading>() == null);
            Assert.False(GameProp.Inst.isMain);
            Assert.NotNull(Shown<UISkillChoose>());
            return Shown<UISkillChoose>();
        }

        /// <summary>The first skill choice takes a stat; the guide shown the first time starts the game.</summary>
        public static void CloseRunStart()
        {
            Click(Shown<UISkillChoose>(), "skillChooseBag/skillChoose4/skillChooseBtn");
            Click(Shown<UIGuide>(), "GameStart/Button");
            Assert.True(GameProp.Inst.isUpdate);
        }
    }
}
