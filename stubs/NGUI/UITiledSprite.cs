// Stand-in for NGUI 2.x UITiledSprite (see README): a sprite repeated over its area.
public class UITiledSprite : UISprite
{
}
