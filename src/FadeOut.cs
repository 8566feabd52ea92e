/*
 * Waits delay seconds, then lowers the sprite's alpha by speed per second and destroys the object
 * once alpha reaches zero. Example: with the defaults 3 and 0.35 and a starting alpha of 1, the
 * object goes after about 5.9 s.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour
{
    public float delay = 3.0f;
    public float speed = 0.35f;

    Color _color;
    SpriteRenderer _renderer;
    float _time;

    // Start is called before the first frame update
    void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _color = _renderer.color;
    }

    void Update()
    {
        if(_time < delay)
        {
            _time += Time.deltaTime;
        }
        else
        {
            _color.a -= Time.deltaTime * speed;
            _renderer.color = _color;

            if(_color.a <= 0.0f)
            {
                GameObject.Destroy(gameObject);
            }
        }
        

    }

}
