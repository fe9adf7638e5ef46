using UnityEngine;
public static class GameInput {
    private static IGameInput _input=null;

    public static IGameInput Instance
    {
        get
        {
            if (_input == null)
            {
#if (UNITY_ANDROID && !UNITY_EDITOR) || AMAZON_BUILD
				_input = new MobileGameInput();
#elif (UNITY_ANDROID && !UNITY_EDITOR) || AMAZON_BUILD || UNITY_IOS
				_input = new MobileGameInput();
#else
				_input = new PcInput();
				_input.supportsTiltControl = false;
#endif
				
            }

            return _input;
        }
    }
}
