/*
 * Scales this object's transform to the screen's aspect ratio against a 480 by 800 base layout
 * once on Awake, and publishes the camera's horizontal play bounds as wall positions on
 * GameplayController.
 */
using UnityEngine;

public class GameplayScaler : MonoBehaviour
{   
    private Transform m_tranform;
    private static float BASE_WIDTH = 480;
    private static float BASE_HEIGHT = 800;
    
    private float baseRatio;
    private float percentScale;

    public enum ScalePolicy
    {
        WIDTH_ONLY,
        HEIGHT_ONLY,
        BOTH_SIDE
    };

    public ScalePolicy scalePolicy = ScalePolicy.WIDTH_ONLY;

    private void Awake()
    {
        this.m_tranform = this.transform;
        this.setScale();
    }

    private void setScale()
    {
        // Width the screen would have at the base 3:5 aspect for its current height; on 1080 by
        // 1920 this is 0.6 × 1920 = 1152, so percentScale is 1080 / 1152 = 0.9375.
        this.baseRatio = (BASE_WIDTH / BASE_HEIGHT) * Screen.height;
        this.percentScale = Screen.width / this.baseRatio;

        float cameraRatio = (float)Screen.width / (float)Screen.height;
        float sizeY = Camera.main.orthographicSize;
        float sizeX = sizeY * cameraRatio;

        // Half the visible world width of the orthographic camera, inset by 0.1 on each side.
        GameplayController.LeftWall = -sizeX + 0.1f;
        GameplayController.RightWall = sizeX - 0.1f;

        switch (this.scalePolicy)
        {
            case ScalePolicy.BOTH_SIDE:
                // Only this policy publishes the scale rate to GameplayController.
                GameplayController.scaleRate = percentScale;
                this.m_tranform.localScale = new Vector3(this.m_tranform.localScale.x * this.percentScale, this.m_tranform.localScale.y * this.percentScale, this.m_tranform.localScale.z);
                break;

            case ScalePolicy.HEIGHT_ONLY:
                // Same comparison measured along height: on 1080 by 1920 this is 1920 / (1.667 ×
                // 1080 = 1800) ≈ 1.067.
                this.percentScale = Screen.height / ((BASE_HEIGHT / BASE_WIDTH) * Screen.width);
                this.m_tranform.localScale = new Vector3(this.m_tranform.localScale.x, this.m_tranform.localScale.y * this.percentScale, this.m_tranform.localScale.z);
                break;

            case ScalePolicy.WIDTH_ONLY:
                this.percentScale = Screen.width / this.baseRatio;
                this.m_tranform.localScale = new Vector3(this.m_tranform.localScale.x * this.percentScale, this.m_tranform.localScale.y, this.m_tranform.localScale.z);
                break;
        }
    }
}
