// Replacement for iTween: what a fade changes - the alpha of each SpriteRenderer, TextMesh and other Renderer
// (its material colour) on the object and its active children.
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class iTween
{
    private sealed class Fader
    {
        internal float from;
        internal float to;
        private Func<Color> get;
        private Action<Color> set;

        internal float Get()
        {
            return get().a;
        }

        internal static List<Fader> All(GameObject target)
        {
            List<Fader> faders = new List<Fader>();
            foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>())
            {
                SpriteRenderer sprite = renderer as SpriteRenderer;
                if (sprite != null)
                {
                    faders.Add(new Fader { get = () => sprite.color, set = c => sprite.color = c });
                }
                else
                {
                    faders.Add(new Fader { get = () => renderer.material.color, set = c => renderer.material.color = c });
                }
            }
            foreach (TextMesh text in target.GetComponentsInChildren<TextMesh>())
            {
                faders.Add(new Fader { get = () => text.color, set = c => text.color = c });
            }
            return faders;
        }

        internal static void Apply(List<Fader> faders, float t)
        {
            foreach (Fader fader in faders)
            {
                Color c = fader.get();
                fader.set(new Color(c.r, c.g, c.b, fader.from + (fader.to - fader.from) * t));
            }
        }
    }
}
