using UnityEngine;

/// <summary>
/// Data for an obstacle placed on a chosen cell with a given probability.
/// </summary>
public class Obstacle
{
    
    /// <summary>
    /// yêu cầu chọn vật cản xuất hiện tại một ô bất kỳ
    /// </summary>
    /// <param name="type_id">loại vật cản được chọn</param>
    /// <param name="target">ghi nhận ô được chọn</param>
    /// <param name="probability">tỉ lệ chọn được tính theo phần vật cản đó đang chiếm của cả bộ vật cản</param>

    public int type_id;
    public string target;
    public float probability;

    public Obstacle(int type_id, string target, float probability)
    {
        this.type_id = type_id;
        this.target = target;
        this.probability = probability;
    }
}
