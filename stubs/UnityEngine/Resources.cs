// Stands in for UnityEngine.Resources and TextAsset: prefabs the host registered, silent AudioClips named by path, images from a Resources/ folder.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
    /// <summary>A text file asset (the scripts only declare a field of it).</summary>
    public class TextAsset : Object
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>null when there is no such asset, as Unity.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Host.GetPrefab(path);
                if (prefab is not null)
                {
                    return type == typeof(Object) || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
                }
                if (type != typeof(Object))
                {
                    return null;
                }
            }
            string key = type.Name + ":" + path;
            Object asset;
            if (s_cache.TryGetValue(key, out asset) && asset)
            {
                return asset;
            }
            if (type == typeof(AudioClip))
            {
                // Any path gives a clip here, with no file looked up, unlike Unity, which returns
                // null when no AudioClip exists at the path.
                asset = AudioClip.StandInPlaceholder(path);
            }
            else if (type == typeof(Sprite))
            {
                asset = ToSprite(LoadTexture(path));
            }
            else if (type.IsAssignableFrom(typeof(Texture2D)))
            {
                asset = LoadTexture(path);
            }
            s_cache[key] = Flag(asset);
            return asset;
        }

        /// <summary>Done on the next frame.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var request = new ResourceRequest();
            request.asset = Load(path, typeof(T));
            Host.CompleteNextFrame(request);
            return request;
        }

        /// <summary>The images in folder path (or the image at path), sorted by name.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var result = new List<T>();
            string dir = Path.Combine(Folder, path);
            var files = new List<string>();
            if (Directory.Exists(dir))
            {
                files.AddRange(Directory.GetFiles(dir));
                files.Sort(StringComparer.Ordinal);
            }
            else
            {
                files.Add(Find(path));
            }
            foreach (string file in files)
            {
                Texture2D tex = file == null ? null : Texture2D.FromFile(file);
                // Every file is decoded as an image, so only textures or sprites can come back,
                // whereas Unity's LoadAll also returns other asset kinds found in the folder, such
                // as audio clips or prefabs.
                Object asset = Flag<Object>(typeof(T) == typeof(Sprite) ? ToSprite(Flag(tex)) : tex);
                if (asset is T)
                {
                    result.Add((T)asset);
                }
            }
            return result.ToArray();
        }

        /// <summary>Resources/ beside StreamingAssets.</summary>
        static string Folder => Path.Combine(Path.GetDirectoryName(Application.streamingAssetsPath.TrimEnd('/', '\\')), "Resources");

        static string Find(string path)
        {
            foreach (string ext in new[] { ".png", ".jpg" })
            {
                string file = Path.Combine(Folder, path + ext);
                if (File.Exists(file))
                {
                    return file;
                }
            }
            return null;
        }

        static Texture2D LoadTexture(string path)
        {
            string file = Find(path);
            return file == null ? null : Flag(Texture2D.FromFile(file));
        }

        static T Flag<T>(T asset) where T : Object
        {
            if (asset is not null)
            {
                asset.m_asset = true;
            }
            return asset;
        }

        /// <summary>Frees a loaded asset: the next Load reads it anew.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string key in new List<string>(s_cache.Keys))
            {
                if (ReferenceEquals(s_cache[key], assetToUnload))
                {
                    s_cache.Remove(key);
                }
            }
        }

        static Sprite ToSprite(Texture2D tex)
        {
            if (tex is null)
            {
                return null;
            }
            // The centre pivot, 100 pixels per unit and tight mesh are fixed here, whereas Unity
            // takes them from the texture's import settings.
            Sprite s = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.Tight);
            s.name = tex.name;
            return s;
        }

        internal static void Reset() => s_cache.Clear();
    }
}
