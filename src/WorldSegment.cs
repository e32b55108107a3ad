using UnityEngine;

[RequireComponent(typeof(VoxelStructure))]
public class WorldSegment : MonoBehaviour {

	public Bounds SegmentBounds {
		get {
			return GetBounds(gameObject);
		}
	}
	
	private static Bounds GetBounds(GameObject obj) {
		if ( obj.GetComponent<Collider>() != null ) {
			return obj.GetComponent<Collider>().bounds;
		}
		else {
			bool setInitialBounds = true;
			Bounds totalBounds = new Bounds();
			for ( int n = 0; n < obj.transform.childCount; n++ ) {
				Bounds childBounds = GetBounds(obj.transform.GetChild(n).gameObject);
				// Each child's bounds are taken until one is not empty; after that empty children
				// are skipped so a zero-size box does not pull the total toward its center.
				if ( setInitialBounds ) {
					totalBounds = childBounds;
					setInitialBounds = childBounds.extents.sqrMagnitude == 0;
				}
				else {
					if ( childBounds.extents.sqrMagnitude > 0 ) {
						totalBounds.Encapsulate(childBounds);
					}
				}
			}
			// With no children and no collider, this is a default Bounds: zero size at the origin.
			return totalBounds;
		}
	}
	
}
