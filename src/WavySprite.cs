using UnityEngine;

/// <summary>
/// Waves a sprite, such as a curtain, side to side from where it rests, tinted by tint; turning the
/// component off stops the wave.
/// </summary>
public class WavySprite : MonoBehaviour
{
    public Color tint = Color.white;
    public float wave_amount = 0.05f;
    public float wave_speed = 2f;

    private SpriteRenderer sprite;
    private float wave_counter;
    private float rest_x;

    void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        rest_x = transform.localPosition.x;
    }

    void OnEnable()
    {
        rest_x = transform.localPosition.x;
    }

    void Update()
    {
        wave_counter += Time.deltaTime * wave_speed;
        transform.localPosition = new Vector3(rest_x + Mathf.Sin(wave_counter) * wave_amount, transform.localPosition.y, transform.localPosition.z);
        sprite.color = tint;
    }
}
