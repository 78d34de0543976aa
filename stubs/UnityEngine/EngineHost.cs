// The start's entry into the engine stand-in (what Unity's player does around the scripts): folders, frames,
// keys and touches, quitting, the root objects, and the loaded field's navigation triangles.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Points the engine at the program's folders: Application.dataPath = assetsDir,
        /// streamingAssetsPath = assetsDir/StreamingAssets, persistentDataPath (PlayerPrefs live there),
        /// Resources root = assetsDir/Resources.</summary>
        public static void Configure(string assetsDir, string persistentDir)
        {
            string a = Path.GetFullPath(assetsDir);
            string p = Path.GetFullPath(persistentDir);
            Directory.CreateDirectory(p);
            Application.s_dataPath = a;
            Application.s_streamingAssetsPath = Path.Combine(a, "StreamingAssets");
            Application.s_persistentDataPath = p;
            Resources.s_root = Path.Combine(a, "Resources");
            PlayerPrefs.Reset();
            Application.s_mainThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>Names the first scene (what SceneManager.GetActiveScene().name answers before any load).</summary>
        public static void SetFirstSceneName(string name) => SceneManagement.SceneManager.SetFirst(name);

        /// <summary>Runs one frame (Time advances 1/30 s): pending scene loads, Start before a behaviour's first
        /// Update, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, then due Destroys.</summary>
        public static void Frame()
        {
            if (PaceFrames)
            {
                long wait = s_lastFrame + TimeSpan.TicksPerSecond / 30 - DateTime.UtcNow.Ticks;
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromTicks(wait));
                // On time, the next frame is due 1/30 s after this one was (a sleep is cut to whole ms): game time never
                // runs ahead of real time, and the server's timers.
                s_lastFrame = wait > 0 ? s_lastFrame + TimeSpan.TicksPerSecond / 30 : DateTime.UtcNow.Ticks;
            }
            Application.s_mainThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            Networking.OpWatch.Poll();
            Engine.Frame();
        }
        static long s_lastFrame;

        /// <summary>When true, Frame() waits so that frames are at least 1/30 s of real time apart (so that game
        /// time keeps pace with sockets and requests); when false (the default) frames run as fast as they can.</summary>
        public static bool PaceFrames { get; set; }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        /// <summary>Runs frames until done() is true (checked before each frame) or maxFrames ran; true when done.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                if (QuitRequested) return false;
                Frame();
            }
            return done();
        }

        /// <summary>A key press for the next frame: GetKeyDown, GetKey and GetKeyUp are true during that frame only
        /// (KeyCode.Escape is the phone's back key).</summary>
        public static void PressKey(KeyCode k) => Input.Press(k);

        /// <summary>Sets the touches that Input reports from the next frame on (null or empty: none).</summary>
        public static void SetTouches(params Touch[] touches) => Input.SetTouches(touches);

        /// <summary>Sets a mouse button's state and the pointer position.</summary>
        public static void SetMouse(int button, bool down, Vector3 position) => Input.SetMouse(button, down, position);

        /// <summary>Sends OnApplicationPause(paused) to every behaviour.</summary>
        public static void Pause(bool paused) => Engine.SendToAll("OnApplicationPause", paused, true);

        /// <summary>Sends OnApplicationQuit to every behaviour and saves PlayerPrefs.</summary>
        public static void Quit() => Engine.Quit();

        /// <summary>True once Application.Quit was called (or Quit here).</summary>
        public static bool QuitRequested => Application.s_quitRequested || Engine.s_quitting;

        /// <summary>The live root objects of the scene, in creation order.</summary>
        public static IEnumerable<GameObject> Roots => Engine.Roots();

        /// <summary>The triangles NavMesh.CalculateTriangulation answers for the loaded field.</summary>
        public static void SetNavMesh(Vector3[] vertices, int[] indices) => AI.NavMesh.Set(vertices, indices);

        /// <summary>Puts a copy of a prefab file (NAME.prefab.json) into the scene under its own name, as a scene's object
        /// would be (Awake/OnEnable run now, Start on the next frame); null when the file has none.</summary>
        public static GameObject Spawn(string prefabFile)
        {
            GameObject asset = AssetFiles.Load(prefabFile, typeof(GameObject)) as GameObject;
            if (asset == null) return null;
            GameObject go = Object.Instantiate(asset);
            go.name = asset.name;
            return go;
        }

        /// <summary>Builds the objects of JSON text in the NAME.prefab.json form into the scene under their own names, as
        /// a scene's objects (Awake/OnEnable run now, Start on the next frame); null when the text holds none.</summary>
        public static GameObject LoadPrefabJson(string json)
        {
            GameObject asset = PrefabLoader.Build(json, "(text)");
            if (asset == null) return null;
            GameObject go = Object.Instantiate(asset);
            go.name = asset.name;
            Object.DestroyImmediate(asset);
            return go;
        }
    }
}
