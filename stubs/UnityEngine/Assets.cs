// Stand-in for Unity's assets and their players (materials, meshes, sprites, particles, audio): nothing is drawn or heard, a played sound is written as a line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        // Every material has the standard shader's two colours.
        public Material(string name)
        {
            this.name = name;
            colors["_Color"] = Color.white;
            colors["_EmissionColor"] = Color.black;
        }

        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string property) => colors[property];
        public void SetColor(string property, Color value) => colors[property] = value;
        public bool HasProperty(string property) => colors.ContainsKey(property);

        public void CopyPropertiesFromMaterial(Material source)
        {
            foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
        }
    }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];

        public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set => _vertices = (Vector3[])value.Clone(); }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
        bool ownMaterial;

        // The first read gives the renderer its own copy, so changing it leaves the shared material alone.
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null)
                {
                    // The copy keeps the source's name here; Unity names an instantiated material
                    // with " (Instance)" added.
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = false;
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        bool ownMesh;

        public Mesh mesh
        {
            get
            {
                if (!ownMesh)
                {
                    sharedMesh = new Mesh { name = sharedMesh.name, vertices = sharedMesh.vertices };
                    ownMesh = true;
                }
                return sharedMesh;
            }
        }
    }

    public class Camera : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public Color startColor = Color.white;

        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;
        /// <summary>
        /// Clear also marks the system stopped here, and withChildren is ignored; Unity's Clear
        /// removes the particles but leaves a playing system playing.
        /// </summary>
        public void Clear(bool withChildren = true) => isPlaying = false;

        // A handle on the system's settings: a copy still changes the system it came from.
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float time;
        /// <summary>
        /// Here time never advances and isPlaying stays true after a clip would end; in Unity time
        /// moves on during playback and isPlaying turns false when the clip ends.
        /// </summary>
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Report(clip, 1f, "");
        }

        public void Pause() => isPlaying = false;

        public void UnPause()
        {
            isPlaying = true;
            Report(clip, 1f, " (resumed)");
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) => Report(oneShot, volumeScale, "");

        void Report(AudioClip played, float volume, string note)
        {
            string muted = mute || AudioListener.volume == 0f ? " (muted)" : "";
            string level = volume == 1f ? "" : $" at volume {volume}";
            Debug.Log($"sound: {played?.name}{level}{note}{muted}");
        }
    }
}
