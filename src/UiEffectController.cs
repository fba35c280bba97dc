/*
 * Drives a pluggable UI effect: uiEffect holds an instance of a UiEffect subclass, which the Odin
 * SerializedMonoBehaviour base can store in an abstract-typed field. Start runs its Init only when
 * isStartOnStart is set and otherwise disables the component; Update passes delta time to OnUpdate
 * each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class UiEffectController : SerializedMonoBehaviour
{
    [SerializeField]
    bool isStartOnStart;

    [SerializeField]
    UiEffect uiEffect;

    Transform tr;

    void Start()
    {
        // tr is set before Init because Emphasize attaches its copies to it.
        tr = transform;
        if(!isStartOnStart)
        {
            enabled = false;
            return;
        }

        uiEffect.Init(this);
    }

    void Update()
    {
        uiEffect.OnUpdate(Time.deltaTime);
    }

    public abstract class UiEffect
    {
        public virtual void Init(UiEffectController _controller) { }
        public virtual void OnUpdate(float _delT) { }

        public class Emphasize : UiEffect
        {
            [SerializeField]
            Image img;
            Image[] imgs;

            [SerializeField]
            int imgCnt = 3;

            public override void Init(UiEffectController _controller)
            {
                // The serialized image counts as one, so imgCnt 3 adds two copies at zero offset.
                for (int i = 0; i < imgCnt - 1; i++)
                {
                    Image newImg = Instantiate(img);
                    newImg.gameObject.AttachTo(_controller.tr, Vector2.zero);
                }
            }

            public override void OnUpdate(float _delT)
            {

            }
        }
    }
}
