using UnityEngine;

// normalization of bricks to square grid
public class BlockGrid : MonoBehaviour 
{
    public BlockGrid()
    {
    }

	void Start () 
    {

        GameObject[] bricks = GameObject.FindGameObjectsWithTag( "brick" ); // find all bricks
        for ( int i = 0; i < bricks.Length; ++i )
        {
            Vector3 pos = bricks[i].transform.localPosition; // get local position...
            Vector3 dir = bricks[i].transform.forward;       // ...and forward direction to see if the blocks are normalized ( forward vector should be axis oriented unit vector )
            Vector3 up  = bricks[i].transform.up;

            if ( Mathf.Abs( up.x ) + Mathf.Abs( up.y ) + Mathf.Abs( up.z ) > 1.05f ) // if vector is not unit ( tolerance of 0.05 ) skip normalization
            {
                continue; 
            }
            if ( Mathf.Abs( dir.x ) + Mathf.Abs( dir.y ) + Mathf.Abs( dir.z ) > 1.05f ) // if vector is not unit ( tolerance of 0.05 ) skip normalization
            {
                continue; 
            }

            // compute normalized position
            pos.x = (int)( Mathf.Abs( pos.x ) * 8 + 0.49f ) * 0.125f * Mathf.Sign( pos.x );
            pos.y = (int)( Mathf.Abs( pos.y ) * 8 + 0.49f ) * 0.125f * Mathf.Sign( pos.y );
            pos.z = (int)( Mathf.Abs( pos.z ) * 8 + 0.49f ) * 0.125f * Mathf.Sign( pos.z );

            // apply position
            bricks[i].transform.localPosition = pos;
        }
	}
	
	void Update () 
    {
		
	}
}
