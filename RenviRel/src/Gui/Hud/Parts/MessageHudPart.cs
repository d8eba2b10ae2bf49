/*
 * Shows one text message on the TextMedium mesh that fades in, holds, then fades out. The shorter
 * ShowMessage overloads fill in defaults: 0.3 s fade in, 2 s hold, 1 s fade out, and
 * FontProperties.Default. The full overload sets the text and font, then StartAlphaChange runs an
 * UpdateAlpha coroutine that is tracked per mesh, so a new message cancels the old fade. Awake
 * must run before any message, since it creates the routine dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using ZalvaTor.Core;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Hud.Parts;
using UnityEngine;

namespace RenviRel.Gui.Hud.Parts
{
    public class MessageHudPart : HudPart
    {
        /// <summary>
        /// Holds the running fade routine for each mesh. An entry is removed when its fade
        /// finishes; a stopped routine's entry is overwritten by the next one.
        /// </summary>
        private Dictionary<TextMesh, IEnumerator> routinesByTextMesh;

        public TextMesh TextMedium;


        private void Awake()
        {
            routinesByTextMesh = new Dictionary<TextMesh, IEnumerator>();
        }
        
        public void ShowMessage(string text)
        {
            ShowMessage(text, 0.3f, 2f, 1f);
        }
        
        public void ShowMessage(string text, float fadeInTime, float stayTime, float fadeOutTime)
        {
            ShowMessage(text, fadeInTime, stayTime, fadeOutTime, FontProperties.Default);
        }

        public void ShowMessage(string text, float fadeInTime, float stayTime, float fadeOutTime,
            FontProperties fontProperties)
        {
            TextMedium.text = text;
            fontProperties.ApplyTo(TextMedium);
            // ApplyTo sets the whole color, alpha included, so this call must come after it for
            // the fade to start hidden.
            StartAlphaChange(TextMedium, fadeInTime, stayTime, fadeOutTime);
        }

        public void StartAlphaChange(TextMesh tm, float fadeInTime, float stayTime, float fadeOutTime)
        {
            // A second message on the same mesh stops the running fade, so two routines never
            // fight over the color. Every message fades in from alpha 0.
            if (routinesByTextMesh.ContainsKey(tm))
            {
                IEnumerator existingRoutine = routinesByTextMesh[tm];
                StopCoroutine(existingRoutine);
            }
            SetAlpha(tm, 0);

            IEnumerator routine = UpdateAlpha(tm, fadeInTime, stayTime, fadeOutTime);
            StartCoroutine(routine);
            routinesByTextMesh[tm] = routine;
        }

        private IEnumerator UpdateAlpha(TextMesh tm, float fadeInTime, float stayTime, float fadeOutTime)
        {
            // Fade in.
            float curTime = 0f;
            
            // The loop ends only when alpha is exactly 1, which the clamp reaches once curTime
            // passes fadeInTime. For example, 0.3 s at about 0.0167 s per frame takes about 19
            // frames.
            while (tm.color.a != 1f)
            {
                SetAlpha(tm, Mathf.Clamp(curTime / fadeInTime, 0f, 1f));
                curTime += Time.deltaTime;
                yield return null;
            }
            
            // WaitForSeconds runs on scaled time, as Time.deltaTime does.
            yield return new WaitForSeconds(stayTime);
            
            // Fade out.
            curTime = 0f;
            
            while (tm.color.a != 0f)
            {
                // Example: with fadeOutTime 1 and curTime 0.25, alpha is 0.75.
                SetAlpha(tm, 1f - Mathf.Clamp(curTime / fadeOutTime, 0f, 1f));
                curTime += Time.deltaTime;
                yield return null;
            }
            
            // Only reached after a full run; a routine stopped by StartAlphaChange leaves its
            // entry to be replaced.
            routinesByTextMesh.Remove(tm);
        }

        private void SetAlpha(TextMesh target, float alpha)
        {
            Color targetColor = target.color;
            targetColor.a = alpha;
            target.color = targetColor;
        }

        private void OnEnable()
        {
            // Keeps the message hidden each time the part is enabled, until a message fades it in.
            SetAlpha(TextMedium, 0f);
        }
        
        public struct FontProperties
        {
            /// <summary>
            /// FontStyle is left at its zero value, Normal. The viewport point (0.5, 0.5) is the
            /// centre of the GUI camera's view.
            /// </summary>
            public static FontProperties Default = new FontProperties
            {
                Color = Color.white,
                FontSize = 40,
                CharacterSize = 0.25f,
                ViewportPosition = new Vector2(0.5f, 0.5f)
            };
            
            public Color Color;
            public int FontSize;
            public FontStyle FontStyle;
            public float CharacterSize;
            public Vector2 ViewportPosition;
            
            public void ApplyTo(TextMesh textMesh)
            {
                textMesh.color = Color;
                textMesh.fontSize = FontSize;
                textMesh.fontStyle = FontStyle;
                textMesh.characterSize = CharacterSize;

                GuiManager guiManager = Manager<GuiManager>.Instance;
                Camera guiCamera = guiManager.GuiCamera;
                // Only x and y are copied from the viewport point, so the mesh keeps its own z
                // depth.
                Vector3 interpolatedPosition = guiCamera.ViewportToWorldPoint(ViewportPosition);
                Vector3 position = textMesh.transform.position;
                position.x = interpolatedPosition.x;
                position.y = interpolatedPosition.y;
                textMesh.transform.position = position;
            }
        }
    }
}
