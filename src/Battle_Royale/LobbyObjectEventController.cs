/*
 * Runs a lobby scene in which another character takes the main person away. SetMain_Person and
 * then Init must be called before the other methods, which use the cached transform, left-hand
 * bone and animator. LobbyAnimatorAction stores a callback and starts this object's animator. The
 * remaining public methods reparent the person, trigger its own animation, put an item in its hand
 * and finish the action.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    public class LobbyObjectEventController : MonoBehaviour
    {
        [SerializeField]
        private string PathToHand = "Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Shoulder_Left_jnt/Arm_Left_jnt/Forearm_Left_jnt/Hand_Left_jnt";
        [SerializeField]
        private Transform ThiefPerson;
        [SerializeField]
        private Transform ItemForHand;
        [SerializeField]
        private Vector3 LocalPositionItemForHand;
        [SerializeField]
        private Vector3 LocalRotationItemForHand;

        [SerializeField]
        private string NameTriggerMainPersonAnimator = "Lobby_action";

        private GameObject main_person;

        private Transform _tr_main_person;

        public GameObject Main_person
        {
            get
            {
                return main_person;
            }
        }

        private Animator _ar_main_person;

        private Transform _left_hand_main_person;

        private Animator _ar;

        private Action _callback;

        public void SetMain_Person(GameObject val)
        {
            main_person=val;
        }

        void Awake()
        {
            _ar = GetComponent<Animator>();
        }

        public void Init()
        {
            _tr_main_person = main_person.transform;

            // PathToHand must name an existing bone chain under the main person, because Find
            // returns null otherwise.
            _left_hand_main_person = main_person.transform.Find(PathToHand).transform;

            _ar_main_person = main_person.GetComponent<Animator>();
        }
        
        public void ChangeParent()
        {
            // worldPositionStays true keeps the person where it is on screen; EndLobbyAction later
            // zeroes its local pose under the new parent.
            _tr_main_person.SetParent(ThiefPerson,true);
        }

        public void LobbyAnimatorAction(Action callback)
        {
            _callback = callback;

            _ar.SetTrigger(AnimHash.Lobby_action);
        }

        public void AnimatorAction()
        {
            _ar_main_person.SetTrigger(NameTriggerMainPersonAnimator);
        }

        public void ItemToHand()
        {
            ItemForHand.SetParent(_left_hand_main_person);
            ItemForHand.localPosition = LocalPositionItemForHand;
            ItemForHand.localRotation = Quaternion.Euler(LocalRotationItemForHand);

            ItemForHand.gameObject.SetActive(true);
        }

        public void StartLobbyAction()
        {
            
        }

        public void EndLobbyAction()
        {
            _tr_main_person.localPosition = Vector3.zero;
            _tr_main_person.localRotation = Quaternion.identity;

            // The callback is cleared before it runs, so it fires at most once per
            // LobbyAnimatorAction even if EndLobbyAction is called again.
            var t=_callback;
            _callback = null;
            if(t!=null)
                t();
           
        }

    }

}
