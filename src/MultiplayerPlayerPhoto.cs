/*
 * Shows a participant's small photo as an avatar. Once a head transform is set, it moves the
 * avatar every frame to the head's position plus a fixed offset. SetPlayer subscribes to the
 * photo-loaded event before requesting the photo, and the handler unsubscribes on its first call.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerPlayerPhoto : MonoBehaviour
{
    public Image AvatarImage;
    private Transform ThisTransform;
    public Transform StickmansHead;
	private UM_TBM_Participant Participant;

    public float DistanceX;
    public float DistanceY;
    public float DistanceZ;

    private void Awake()
    {
        ThisTransform = this.transform;
    }

	public void SetPlayer(UM_TBM_Participant participant)
	{
		Participant = participant;
		Participant.SmallPhotoLoaded += SetImage; 
		Participant.LoadSmallPhoto();
	}

    public void SetFollowedTransform(GameObject PlayerObject)
    {
        CustomizationPoint[] points = PlayerObject.GetComponentsInChildren<CustomizationPoint>();
        foreach (CustomizationPoint cp in points)
        {
            // If several head points exist, the last one found wins; the point's parent is
            // followed, not the point itself.
            if (cp.pointType == PartsType.head)
                StickmansHead = cp.transform.parent.transform;
        }
    }

    private void SetImage(Texture2D img)
    {
		// Unsubscribing first means the handler runs once per SetPlayer; a null texture leaves the
		// current sprite in place.
		Participant.SmallPhotoLoaded -= SetImage; 
        if (img != null)
        {
		    AvatarImage.overrideSprite = Sprite.Create(img, new Rect(0, 0, img.width, img.height), new Vector2(0.5f,0.5f));
        }
    }

    void Update()
    {
        if (StickmansHead != null)
        {
            // The offset is added in world space, e.g. a head at (1, 2, 0) with distances (0, 0.5,
            // -1) puts the avatar at (1, 2.5, -1).
            ThisTransform.position = new Vector3(StickmansHead.position.x + DistanceX, StickmansHead.position.y + DistanceY, StickmansHead.position.z + DistanceZ);
        }
    }
}
