/*
 * Creates a LocationLink child object for every ordered pair of distinct transforms, one link in
 * each direction. So n transforms give n*(n-1) links; for example, 3 transforms give 6 links. Each
 * link builds its Bezier path as soon as it is created.
 */
using UnityEngine;

public class LocationLinker : MonoBehaviour 
{
    #region Public Methods
    public void CreateLocationLinks(Transform[] transforms)
    {
        var count = transforms.Length;
        Transform transform = null;
        Transform linkTo = null;
        
        for(int i = 0; i < count; i++)
        {
            transform = transforms[i];

            for (int o = 0; o < count; o++)
            {
                if(i == o)
                {
                    continue;
                }

                linkTo = transforms[o];
                
                // Skips a transform that appears at two different indices. CreateLink also rejects
                // nulls and equal ends by returning null.
                if(transform == linkTo)
                {
                    continue;
                }

                CreateLink(transform, linkTo);
            }
        }
    }

    private LocationLink CreateLink(Transform start, Transform end)
    {
        if(start == null || end == null || start == end)
        {
            return null;
        }

        // typeof(LocationLink) adds the component when the object is created, so GetComponent
        // finds it at once. The path is built before the object is parented under this linker.
        var go = new GameObject("LocationLink " + start.name + " to " + end.name, typeof(LocationLink));
        var link = go.GetComponent<LocationLink>();
        link.startTransform = start;
        link.endTransform = end;
        link.EnsureBezierPathManagerComponent();

        go.transform.SetParent(this.transform);
        go.transform.SetAsLastSibling();

        return link;
    }
    #endregion
}
