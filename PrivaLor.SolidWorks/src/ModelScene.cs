/*
 * Wraps a SolidWorks scene and forwards each background and floor property to the COM object.
 * Colours go through FromColorRef and ToColorRef so callers work with System.Drawing.Color, and
 * the background type is cast between the enum and the COM int. Modify and DeleteFloorAppearance
 * call straight through and return the COM result.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System.Drawing;

namespace PrivaLor.SolidWorks
{
    public class ModelScene : SolidWorksObject<SWScene>
    {
        public ModelScene(ISwScene scene) : base((SWScene)scene)
        {
        }

        public ModelScene(SWScene scene) : base(scene)
        {
        }

        /// <summary>
        /// Each read builds a Color from the COM value and each write converts it back, so this
        /// wrapper keeps no colour of its own and the scene is the only store.
        /// </summary>
        public Color BackgroundBottomGradientColour { get => _baseObject.BackgroundBottomGradientColor.FromColorRef(); set => _baseObject.BackgroundBottomGradientColor = value.ToColorRef(); }
        public string BackgroundEnvImage { get => _baseObject.BackgroundEnvImage; set => _baseObject.BackgroundEnvImage = value; }
        public string BackgroundImage { get => _baseObject.BackgroundImage; set => _baseObject.BackgroundImage = value; }
        public Color BackgroundTopGradientColour { get => _baseObject.BackgroundTopGradientColor.FromColorRef(); set => _baseObject.BackgroundTopGradientColor = value.ToColorRef(); }
        public swSceneBackgroundType_e BackgroundType { get => (swSceneBackgroundType_e)_baseObject.BackgroundType; set => _baseObject.BackgroundType = (int)value; }
        public double EnvironmentRotation { get => _baseObject.EnvironmentRotation; set => _baseObject.EnvironmentRotation = value; }
        public bool FloorAutoSize { get => _baseObject.FloorAutoSize; set => _baseObject.FloorAutoSize = value; }
        public double FloorDepth { get => _baseObject.FloorDepth; set => _baseObject.FloorDepth = value; }
        public bool FloorReflections { get => _baseObject.FloorReflections; set => _baseObject.FloorReflections = value; }
        public double FloorRotation { get => _baseObject.FloorRotation; set => _baseObject.FloorRotation = value; }
        public bool FloorShadows { get => _baseObject.FloorShadows; set => _baseObject.FloorShadows = value; }
        public double FloorWidth { get => _baseObject.FloorWidth; set => _baseObject.FloorWidth = value; }
        public bool DeleteFloorAppearance() => _baseObject.DeleteFloorAppearance();
        /// <summary>
        /// Forwards to the COM object and passes its boolean result back unchanged.
        /// </summary>
        public bool Modify() => _baseObject.Modify();
    }
}
