/*
 * Caches one Material per shader name, creating it on the first request and returning that same
 * instance afterwards. Dispose destroys every cached material and empties the cache, so a later
 * Get builds new ones.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        private Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get([NotNull] string shaderName)
        {
            Material material;
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);
                // An unknown shader name throws before anything is cached.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The name keeps only the text after the last slash, so "Hidden/Bloom" becomes
                // "PostFX - Bloom". A name without a slash is used whole, since LastIndexOf
                // returns -1. DontSave keeps the material out of saved scenes.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var mat in m_Materials.Values)
                GraphicsUtils.Destroy(mat);

            m_Materials.Clear();
        }
    }
}
