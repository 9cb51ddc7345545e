using UnityEngine;

public class Portal : MonoBehaviour
{

	public SpriteRenderer hole;
	public SpriteRenderer light;
	public Sprite[] sprites;

	//빛의 화살촉에 따라서 색이 결정된다.
	private Color[] colors = new Color[]{
		new Color(0.9529412f, 0.3254902f, 0.40784314f,0.5882353f),//red #F35368 
		new Color(0.99607843f, 0.5294118f, 0.9019608f ,0.5882353f),//pink #FE87E6 
		new Color(0.9882353f, 0.5764706f, 0.24313726f,0.5882353f),//orange #FC933E 
		new Color(1f, 0.9254902f, 0.26666668f,0.5882353f),//yellow #FFEC44 
		new Color(0.27450982f, 0.96862745f, 0.60784316f,0.5882353f),//green #46F79B 
		new Color(0.2509804f, 0.46666667f, 0.9607843f,0.5882353f), //blue #4077F5 
		new Color(0.15294118f, 0.9764706f, 0.99607843f,0.5882353f), //sky #27F9FE 
		new Color(0.7058824f, 0.45490196f, 1f,0.5882353f),//purple #B474FF 
		new Color(0.5568628f, 0.2509804f, 0.5254902f,0.5882353f), //brown #8E4086 
		new Color(0.6666667f, 0.6666667f, 0.6666667f,0.5882353f)//white #AAAAAA
	};


	/* set Sprite Renderer
	 * 
	 * Param   : index = sprites, colors idx
	 * */
	public void SetSpriteRenderer(int index)
	{
		if(index >= sprites.Length){
			index = 0;
		}
		hole.sprite =  sprites[index];

		light.color =  colors[index];
	}


}
