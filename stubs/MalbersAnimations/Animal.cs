// Stand-in for Malbers Animations' animal controller (Animal, HashIDsAnimal): keeps its inputs and writes them to
// its Animator's parameters each frame.
using UnityEngine;

namespace MalbersAnimations
{
    public static class HashIDsAnimal
    {
        public static readonly int verticalHash = Animator.StringToHash("Vertical");
        public static readonly int horizontalHash = Animator.StringToHash("Horizontal");
        public static readonly int standHash = Animator.StringToHash("Stand");
        public static readonly int jumpHash = Animator.StringToHash("Jump");
        public static readonly int fallHash = Animator.StringToHash("Fall");
        public static readonly int attack1Hash = Animator.StringToHash("Attack1");
        public static readonly int attack2Hash = Animator.StringToHash("Attack2");
        public static readonly int damagedHash = Animator.StringToHash("Damaged");
        public static readonly int deathHash = Animator.StringToHash("Death");
        public static readonly int actionHash = Animator.StringToHash("Action");
        public static readonly int IDActionHash = Animator.StringToHash("IDAction");
        public static readonly int IDIntHash = Animator.StringToHash("IDInt");
    }

    public class Animal : MonoBehaviour
    {
        public bool Attack1;
        public bool Attack2;
        public bool Jump;
        public bool Action;
        public bool Damaged;
        public bool Death;
        public bool Speed2;
        public bool Speed3;
        public bool Stand = true;
        public bool IsInAir;
        public Vector3 MovementAxis;
        public Vector3 HitDirection;

        int idInt;
        int idAction;
        Animator anim;

        /// <summary>Forward speed as the Animator reads it: the stick's forward value times the gait (1 walk, 2 trot, 3 run).</summary>
        public float speed
        {
            get { return MovementAxis.z * (Speed3 ? 3f : Speed2 ? 2f : 1f); }
        }

        public float direction
        {
            get { return MovementAxis.x; }
        }

        public bool stand
        {
            get { return Stand; }
        }

        public RigidbodyConstraints StillConstraints
        {
            get { return RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ; }
        }

        public void Move(Vector3 move)
        {
            MovementAxis = move;
        }

        public void SetIntID(int value)
        {
            idInt = value;
        }

        public void ActionEmotion(int ID)
        {
            idAction = ID;
            Action = true;
        }

        /// <summary>
        /// This only writes the fields to the Animator each frame, and does nothing while the
        /// object has no Animator; Malbers' Animal also moves the character itself.
        /// </summary>
        void Update()
        {
            if (anim == null)
            {
                anim = GetComponent<Animator>();
                if (anim == null)
                {
                    return;
                }
            }
            anim.SetFloat(HashIDsAnimal.verticalHash, speed);
            anim.SetFloat(HashIDsAnimal.horizontalHash, direction);
            anim.SetBool(HashIDsAnimal.standHash, Stand);
            anim.SetBool(HashIDsAnimal.jumpHash, Jump);
            anim.SetBool(HashIDsAnimal.fallHash, IsInAir);
            anim.SetBool(HashIDsAnimal.attack1Hash, Attack1);
            anim.SetBool(HashIDsAnimal.attack2Hash, Attack2);
            anim.SetBool(HashIDsAnimal.damagedHash, Damaged);
            anim.SetBool(HashIDsAnimal.deathHash, Death);
            anim.SetBool(HashIDsAnimal.actionHash, Action);
            anim.SetInteger(HashIDsAnimal.IDActionHash, idAction);
            anim.SetInteger(HashIDsAnimal.IDIntHash, idInt);
        }
    }
}
