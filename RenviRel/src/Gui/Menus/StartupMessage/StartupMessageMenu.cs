/*
 * A startup message menu whose look is set by SetStyle. The style chooses the scale and colours of
 * the more-info and OK buttons from four inspector colour fields. StartButtonEffects then restarts
 * an endless pulse on the OK button that starts from the scale just applied. The last style is
 * stored, so the editor toggle can switch to the other style. Each new pulse stops the stored
 * previous one, so at most one runs.
 */
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using ZalvaTor.Tools;
using UnityEngine;
using Button = ZalvaTor.Gui.Components.Button;

namespace RenviRel.Gui.Menus.StartupMessage
{
    /// <summary>
    /// A menu that allows a message box with a more info and OK button to be displayed.
    /// </summary>
    public class StartupMessageMenu : Menu
    {
        public TextMeshExtender TextMessage;
        public TextMesh TextButtonMoreInfo;
        public TextMesh TextButtonOK;
        public Button ButtonMoreInfo;
        public Button ButtonOK;

        public Color EmphasizedButtonColor;
        public Color EmphasizedTextColor;
        public Color DefaultButtonColor;
        public Color DefaultTextColor;
        
        private Coroutine buttonPulsateCoroutine;

        private MessageStyle messageStyle;


        /// <summary>
        /// Sets the message to the specified style.
        /// </summary>
        /// <param name="style">The style name.</param>
        public void SetStyle(MessageStyle style)
        {
            // Update dependent values
            messageStyle = style;
            SpriteRenderer moreInfoSprite = ButtonMoreInfo.GetComponent<SpriteRenderer>();
            SpriteRenderer okSprite = ButtonOK.GetComponent<SpriteRenderer>();

            // Terms emphasizes OK at double size; Update emphasizes more info and sizes both
            // buttons at 1.5. A style that is not listed leaves scales and colours unchanged but
            // still restarts the pulse.
            switch (style)
            {
                case MessageStyle.Terms:
                    ButtonMoreInfo.transform.localScale = Vector3.one;
                    moreInfoSprite.color = DefaultButtonColor;
                    TextButtonMoreInfo.color = DefaultTextColor;

                    ButtonOK.transform.localScale = Vector3.one*2f;
                    okSprite.color = EmphasizedButtonColor;
                    TextButtonOK.color = EmphasizedTextColor;
                    break;

                case MessageStyle.Update:
                    ButtonMoreInfo.transform.localScale = Vector3.one*1.5f;
                    moreInfoSprite.color = EmphasizedButtonColor;
                    TextButtonMoreInfo.color = EmphasizedTextColor;

                    ButtonOK.transform.localScale = Vector3.one*1.5f;
                    okSprite.color = DefaultButtonColor;
                    TextButtonOK.color = DefaultTextColor;
                    break;
            }
            
            Debug.Log(string.Format("Startup message style set to \"{0}\".", style));

            // Effects
            StartButtonEffects();
        }

        /// <summary>
        /// Test method to toggle between update and terms style.
        /// </summary>
        [ContextMenu("Toggle style")]
        private void TestToggleStyle()
        {
            // Any style other than Terms switches to Terms.
            MessageStyle style = messageStyle == MessageStyle.Terms ? MessageStyle.Update : MessageStyle.Terms;
            SetStyle(style);
        }

        /// <summary>
        /// Starts the effects of the buttons.
        /// </summary>
        private void StartButtonEffects()
        {
            // Cancel ealier effects
            if (buttonPulsateCoroutine != null)
            {
                // The old coroutine captured the previous scale pair, so if it were left running
                // it would keep overwriting the OK button's new scale.
                StopCoroutine(buttonPulsateCoroutine);
                buttonPulsateCoroutine = null;
            }

            // Calculate effect area
            Vector3 beginScale = ButtonOK.transform.localScale;
            // The pulse range comes from the scale that was just set: under Terms it lerps between
            // 2 and 1.6, and under Update between 1.5 and 1.2.
            Vector3 targetScale = beginScale*0.8f;

            // Create new effect
            buttonPulsateCoroutine = StartCoroutine(MotionTools.Pulsate(1f, float.PositiveInfinity, t =>
            {
                ButtonOK.transform.localScale = Vector3.Lerp(beginScale, targetScale, t);
            }));
        }
    }
}
