// Stand-in for the Unity engine's components and assets (see Object.cs). Nothing is drawn and no
// physics runs: each keeps the values that the scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Component
    {
        // The screen that the host's frames stand for.
        const float fScreenWidth = 1920f;
        const float fScreenHeight = 1080f;

        public float orthographicSize = 5f;

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / fScreenWidth, position.y / fScreenHeight, position.z);
        }

        /// <summary>
        /// For an orthographic camera looking down z: the screen's centre is the camera's position.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float fHalfHeight = orthographicSize;
            float fHalfWidth = fHalfHeight * fScreenWidth / fScreenHeight;
            Vector3 vCam = transform.position;
            return new Vector3(vCam.x + (position.x / fScreenWidth * 2f - 1f) * fHalfWidth, vCam.y + (position.y / fScreenHeight * 2f - 1f) * fHalfHeight, position.z);
        }
    }

    public class Canvas : Component
    {
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Takes the size from a PNG's header; there is no renderer, so no pixels are decoded.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            byte[] btSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data == null || data.Length < 24)
                return false;
            for (int i = 0; i < btSignature.Length; i++)
            {
                if (data[i] != btSignature[i])
                    return false;
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite() { texture = texture };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;

        public Material()
        {
        }

        public Material(Material source)
        {
            mainTexture = source == null ? null : source.mainTexture;
        }
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
        bool bOwnMaterial;

        /// <summary>
        /// The first read gives this renderer its own copy of the shared material.
        /// </summary>
        public Material material
        {
            get
            {
                if (!bOwnMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    bOwnMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public bool isKinematic;

        /// <summary>
        /// There is no physics, so a force moves nothing.
        /// </summary>
        public void AddForce(Vector3 force)
        {
        }
    }

    public class MeshCollider : Component
    {
    }

    public class Animator : Component
    {
    }

    public class AudioSource : Component
    {
    }

    public class AudioClip : Object
    {
        float[] fzData;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip() { name = name, samples = lengthSamples, channels = channels, frequency = frequency, fzData = new float[lengthSamples * channels] };
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            int iCount = Math.Min(data.Length, fzData.Length - offsetSamples * channels);
            Array.Copy(data, 0, fzData, offsetSamples * channels, iCount);
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            int iCount = Math.Min(data.Length, fzData.Length - offsetSamples * channels);
            Array.Copy(fzData, offsetSamples * channels, data, 0, iCount);
            return true;
        }
    }
}
