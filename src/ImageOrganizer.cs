using UnityEngine;

/// <summary>
/// Lays out the active children of this object in a centred row.
/// </summary>
public class ImageOrganizer : MonoBehaviour
{
    public float spacing = 110f;

    public void UpdateLayout()
    {
        int count = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf) count++;
        }

        int index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                child.localPosition = new Vector3((index - (count - 1) * 0.5f) * spacing, 0, 0);
                index++;
            }
        }
    }
}
