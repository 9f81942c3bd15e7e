/*
 * Shows a character's whole image in a UITexture, loading it either at once through TextureLoader
 * or through a returned load item whose callback assigns the texture. SwitchColor tints it with a
 * disable color or white.
 */
using UnityEngine;
using Daughters;

namespace Jalvezo.Common{
	public class Character2DView : MonoBehaviour 
	{
		[SerializeField]
		private UITexture character2D;
		private static readonly Color EnableColor = Color.white;
		private static readonly Color DisableColor = Colors.Base.Disable;
		
		public UITexture Character2D    { get{return character2D;} }
		public bool IsGrayout { get; private set; }

		/// <summary>
		/// Nothing loads here; the texture is assigned only when the returned item runs its
		/// callback.
		/// </summary>
		public ILoadItem GetLoadItem(Peldaria.CharacterJobModelMaster master){
			return new Character2DTextureLoadItem(ResourceFormat.Bundle, master.whole_image, (texture)=>{
				character2D.mainTexture = texture;
			}, null);
		}
		
		//外部からの呼び出し
		public void Load(Peldaria.CharacterJobModelMaster master){
			var path = TextureFileSystem.GetCharacter2DTexutrePath(ResourceFormat.Bundle, master.whole_image);
			character2D.mainTexture = TextureLoader.Load(path, Daughters.LifeTimeEnum.OnLevelChange, Daughters.CategoryEnum.Texture, null, null);
		}

		public void SwitchColor(bool isGrayout)
		{
			IsGrayout = isGrayout;
			if (isGrayout) {
				character2D.color = DisableColor;
			}
			else {
				character2D.color = EnableColor;			
			}
		}
	}
}
