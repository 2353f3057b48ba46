/*
 * Chat panel. The chat button toggles the chat object, and send passes the input text to the
 * player's own character and clears the field. Incoming text is appended to the log.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIGameLog : BaseUI
    {
        [SerializeField] private ButtonAdvanced btnChat;
        [SerializeField] private InputField inputChat;
        [SerializeField] private ButtonAdvanced btnSend;
        [SerializeField] private Text  textLog;
        [SerializeField] private GameObject chatPrefab;
        [Header("Localization")]
        [SerializeField] private Text btnSendText;

        protected override void OnSpawn()
        {
            btnChat.OnClick += (ButtonAdvanced button) => {
                chatPrefab.SetActive(!chatPrefab.activeSelf); };
            // The field is cleared right after sending, even if the text was empty.
            btnSend.OnClick += (ButtonAdvanced button) => { Boot.NetGame.SelfPlayer.Character.SendChatMessage(inputChat.text); inputChat.text = string.Empty; };
        }

        public void InitLocalization(string locBtnSend)
        {
            btnSendText.text = locBtnSend;
        }

        public void SendChatMessage(string message)
        {
            // Appends the message as it is with no separator, so the caller must include any line
            // break.
            textLog.text += message;
        }

        public void ClearChat()
        {
            textLog.text = string.Empty;
        }

        public void ShowChat(bool val)
        {
            chatPrefab.SetActive(val);
        }
    }
}
