// Stand-in for NGUI 2.x UITexture (see README): a widget that shows its own material.
public class UITexture : UIWidget
{
}
