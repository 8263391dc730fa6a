/*
 * Connects projectors to the controller table rows. FetchValues writes one projector's correction
 * values and other details into the given row object. UpdateInputArea sets what is editable across
 * all rows, based on the row being edited.
 */
using System.Collections.Generic;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.ViewModels;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    public interface IProjectionControllerManager
    {
        /// <summary>
        /// projectorから,補正値およびその他の情報を取得する.
        /// </summary>
        /// <param name="projector"></param>
        /// <param name="result"></param>
        void FetchValues(Projector projector, ProjectionControllerProjectorInfo result);

        /// <summary>
        /// 各プロジェクタの編集可能項目を管理する
        /// </summary>
        /// <param name="rows">プロジェクタ情報</param>
        /// <param name="editValues">編集対象プロジェクタの入力イベント情報</param>
        void UpdateInputArea(IEnumerable<ProjectionControllerProjectorInfo> rows, ProjectionControllerProjectorInfo editValues);
    }
}
