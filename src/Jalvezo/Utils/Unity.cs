/*
 * Static helpers for Unity scenes. They set layers across hierarchies, spawn and remove prefabs
 * through Resources or the project's loader and pool, and build thumbnails by content type. They
 * also reparent objects and convert between world positions and a UI space that is VirtualWidth
 * units wide with its origin at the screen centre. GetNGUIPosition and GetWorldPositionByNGUI undo
 * each other in x and y, given the same camera, screen size and virtual width. Most of them are
 * extension methods on Transform, GameObject, Vector3 or UIRect.
 */
using System;
using UnityEngine;
using Daughters;
using Jalvezo.Common;
using Peldaria;

namespace Jalvezo.Utils
{
    public static class Unity
    {
        /// <summary>
        /// Default width of the virtual UI space; the ratios below divide it by Screen.width or the
        /// reverse.
        /// </summary>
        private const float VirtualWidth = 640f;

        /**
        * Layerの設定
        * 
        * 親も含めて全ての子のレイヤーを完全に指定する
        * */
        public static void SetLayer(this Transform target, int layer)
        {
            // Sets the node itself first, then recurses depth-first into every descendant,
            // inactive ones included.
            target.gameObject.layer = layer;

            if (target.childCount > 0)
            {
                foreach (Transform child in target)
                {
                    SetLayer(child, layer);
                }
            }
        }

        public static void SetLayer<T>(this Transform target, int layer)
            where T : Component
        {
            // Passing true includes inactive objects; only objects carrying T change layer, and
            // the target counts if it has T.
            T[] targetList = target.GetComponentsInChildren<T>(true);
            foreach (T tmpTarget in targetList)
            {
                tmpTarget.gameObject.layer = layer;
            }
        }

        public static GameObject LoadPrefab(string prefab)
        {
            // The path is relative to a Resources folder; the as cast gives null when the loaded
            // asset is not a GameObject.
            return UnityEngine.Object.Instantiate(Resources.Load(prefab)) as GameObject;
        }

        public static GameObject LoadPrefabManaged(string prefab, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category)
        {
            // Hands the work to PrefabLoader with no parent and no callbacks, asking for a group
            // as the argument labels state.
            return PrefabLoader.Load(prefab,
                lifetime,
                category,
                null, //parent
                true, //need group
                null, //success callback
                null //fail callback
                );
        }

        /*
         * アンロード＋管理オブジェクトならプール戻し
         **/
        public static void UnspawnObject(GameObject obj)
        {
            // Pooled objects go back to the pool for reuse; anything else is destroyed, which
            // Unity carries out at the end of the frame.
            if (ResourceManager.IsPoolManaged(obj))
            {
                ResourceManager.Unspawn(obj);
            }
            else
            {
                GameObject.Destroy(obj);
            }
        }

        /**
         * Defaultでinstantiateする。
         * */
        public static GameObject LoadThumbnail(IncentiveContent content, ItemThumbnailBase.ThumbnailType thumbSize, GameObject parent = null, int depth = 1, bool isShowRarity = true)
        {
            // Each master type has its own thumbnail factory; a Character uses the content ids
            // instead of a master and flags pre-registration content.
            switch (content.ContentMasterType)
            {
                case IncentiveContent.MasterType.Accessory:
                    return AccessoryThumbnailController.Create(content.Master as Peldaria.AccessoryMaster, thumbSize, parent, depth, isShowRarity).gameObject;
                case IncentiveContent.MasterType.Item:
                    return ItemThumbnailController.Create(content.Master as Peldaria.ItemMaster, thumbSize, parent, depth, isShowRarity).gameObject;
                case IncentiveContent.MasterType.Character:
                    return SimpleCharacterThumbnailController.Create(content.ContentId, content.ExtraParameter,
                        content.content_type == ContentType.pre_registration, thumbSize, parent, depth).gameObject;
            }

            // Any other master type gets no thumbnail.
            return null;
        }

        /**
         * 親子関係を配置を変えずに適用する
         * */
        public static void AddChild(this GameObject parent, GameObject child)
        {
            Vector3 childPos = child.transform.localPosition;
            Quaternion childQuat = child.transform.localRotation;
            Vector3 childScale = child.transform.localScale;

            // Assigning parent keeps the world pose and rewrites the local values, so they are
            // saved above and restored after, keeping the child's local offset relative to its new
            // parent.
            child.transform.parent = parent.transform;

            child.transform.localPosition = childPos;
            child.transform.localRotation = childQuat;
            child.transform.localScale = childScale;
            // Only the child itself takes the parent's layer, not its descendants.
            child.layer = parent.layer;
        }

        public static Vector3 GetNGUIPosition(this GameObject target, Camera camera, float virtualWidth = VirtualWidth)
        {
            Vector3 targetPosition = camera.WorldToScreenPoint(target.transform.position);

            // Example: with a virtualWidth of 640 on a 1280x720 screen, the ratio is 0.5.
            float ratio = virtualWidth / Screen.width;

            //ワールド→スクリーン変換の中心位置は左下の為、
            //左下を基準にしたスクリーン座標のyを-から+として、中心を0に持ってくる
            //いわゆる移動処理
            targetPosition.x -= Screen.width * 0.5f;
            // Continuing the example, screen point (960, 540) becomes (320, 180) relative to the
            // centre, then (160, 90) after scaling; z, the depth from WorldToScreenPoint, is
            // scaled by the same ratio.
            targetPosition.y -= Screen.height * 0.5f;

            //スクリーンへの拡大処理
            targetPosition *= ratio;
            return targetPosition;
        }

        /// <summary>
        /// Same as the GameObject overload, but takes a world position directly.
        /// </summary>
        public static Vector3 GetNGUIPosition(Vector3 targetPosition, Camera camera, float virtualWidth = VirtualWidth)
        {
            Vector3 resultTargetPosition = camera.WorldToScreenPoint(targetPosition);

            float ratio = virtualWidth / Screen.width;

            //ワールド→スクリーン変換の中心位置は左下の為、
            //左下を基準にしたスクリーン座標のyを-から+として、中心を0に持ってくる
            //いわゆる移動処理
            resultTargetPosition.x -= Screen.width * 0.5f;
            resultTargetPosition.y -= Screen.height * 0.5f;

            //スクリーンへの拡大処理
            resultTargetPosition *= ratio;
            return resultTargetPosition;
        }

        /*
         * 指定のz座標に配置されたワールド座標を取得する
         * */
        public static Vector3 GetWorldPositionByNGUI(GameObject target, Camera camera, float z, float virtualWidth = VirtualWidth)
        {
            Vector3 pos = target.transform.localPosition;

            // This reverses GetNGUIPosition in x and y: with a width of 640 on a 1280x720 screen,
            // (160, 90) scales to (320, 180) and shifts back to (960, 540).
            var ratio = Screen.width / virtualWidth;
            pos *= ratio;
            pos.x += Screen.width * 0.5f;
            pos.y += Screen.height * 0.5f;
            // ScreenToWorldPoint reads z as distance from the camera, so a target z of 0 with the
            // camera at z -10 gives 10.
            pos.z = z - camera.transform.position.z;
            pos = camera.ScreenToWorldPoint(pos);
            return pos;
        }

        /*
         * 指定のz座標に配置されたワールド座標を取得する
         * */
        public static Vector3 GetWorldPositionByNGUI(this Vector3 targetPositon, Camera camera, float z, float virtualWidth = VirtualWidth)
        {
            // Same steps as the GameObject overload, applied to a given UI-space position.
            var ratio = Screen.width / virtualWidth;
            targetPositon *= ratio;
            targetPositon.x += Screen.width * 0.5f;
            targetPositon.y += Screen.height * 0.5f;
            targetPositon.z = z - camera.transform.position.z;
            targetPositon = camera.ScreenToWorldPoint(targetPositon);
            return targetPositon;
        }

        public static Vector3 GetNGUIScreenPosition(this UIRect target, float virtualWidth = VirtualWidth)
        {
            // The widget's anchorCamera serves as the camera for the world-to-screen step.
            return GetNGUIPosition(target.transform.position, target.anchorCamera, virtualWidth);
        }

        // editor only
        public static void ResetShaderForEditor(this GameObject obj)
        {
        }

        /**
         * 親のスケールに依存せずワールドスケールが1になるlocalScaleを算出する
         * */
        public static Vector3 WorldDefaultScale(GameObject obj)
        {
            // Dividing localScale by lossyScale per axis cancels the parents' scale: a local scale
            // of 2 under a lossy scale of 4 gives 0.5, which makes the world scale 1.
            Vector3 result = new Vector3(1 / obj.transform.lossyScale.x, 1 / obj.transform.lossyScale.y, 1 / obj.transform.lossyScale.z);
            return Vector3.Scale(obj.transform.localScale, result);
        }
    }
}
