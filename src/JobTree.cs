/*
 * Builds a job evolution tree from a raw dictionary of layers, where each layer holds node entries
 * that pair a parent job id with a job id. CreateNodeByLayer merges entries that share a job id
 * into one JobNode, so a job reached from several parents keeps all of their ids. The layered map
 * then answers root, per-layer and parent lookups. CanEvolve combines those parent lookups with
 * the player's held jobs, items and coin to decide whether a job can evolve.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class JobNode
{
    /// <summary>
    /// Each raw node entry is a list whose element 0 is a parent job id and element 1 is the job
    /// id, so one entry always starts a node with exactly one parent.
    /// </summary>
    private const int ParentJobIdIndex = 0;
    private const int JobIdIndex = 1;

    public JobNode(object obj)
    {
        // A non-list argument leaves jobDict null, and the next line then throws
        // NullReferenceException.
        var jobDict = obj as List<object>;

        this.JobId = System.Convert.ToInt32(jobDict[JobIdIndex]);
        this.ParentJobIds = new List<int> { System.Convert.ToInt32(jobDict[ParentJobIdIndex]) };
    }

    public int JobId { get; private set; }
    public List<int> ParentJobIds { get; private set; }
}

public class JobTree
{

    public enum EvolvableStatus
    {
        Evolvable,
        NotEnoughCoin,
        NotEnoughMaterial,
        NotLvMaxParent,
        NotHaveParent,
    }

    /// <summary>
    /// Keyed by layer number, which is the raw key plus one; each list holds one node per distinct
    /// job id in that layer.
    /// </summary>
    private Dictionary<int, List<JobNode>> nodesByLayer;

    public JobTree(IDictionary jobTreeDict)
    {
        this.nodesByLayer = this.CreateNodeByLayer(jobTreeDict);
    }

    private int MinLayer
    {
        get
        {
            return this.nodesByLayer.Keys.Min();
        }
    }

    public int MaxLayer
    {
        get
        {
            return this.nodesByLayer.Keys.Max();
        }
    }

    public JobNode GetRootNode()
    {
        // The root is the first node of the lowest layer, or null if that list is empty; Min
        // throws on a tree with no layers.
        return this.nodesByLayer[this.MinLayer].FirstOrDefault(x => true);
    }

    public List<JobNode> GetNodes(int layer)
    {
        if (!this.nodesByLayer.ContainsKey(layer))
        {
            return new List<JobNode>();
        }
        // The stored list itself is returned, so a caller that changes it changes the tree; a
        // missing layer gets a fresh empty list instead.
        return this.nodesByLayer[layer];
    }

    public EvolvableStatus CanEvolve(Peldaria.Job targetJob, List<Peldaria.Job> evolvedJobs, List<Peldaria.PersonItem> personItems, int personCoin)
    {
        // Checks run in a fixed order and the first failure is returned: parents held, parents at
        // max level, materials, then coin.
        var necessaryParentJobIds = this.GetParentJobIds(targetJob);
        var targetParentJobs = evolvedJobs.Where(job => job.status == Peldaria.JobStatus.having).Where(job => necessaryParentJobIds.Any(id => id == job.master.id));
        // Example: with parents {10, 20} and only job 10 held with status having, 1 != 2, so
        // NotHaveParent is returned.
        if (necessaryParentJobIds.Count() != targetParentJobs.Count())
        {
            return EvolvableStatus.NotHaveParent;
        }

        if (!targetParentJobs.All(job => job.is_levelmax))
        {
            return EvolvableStatus.NotLvMaxParent;
        }

        if (!this.ValidateMaterial(targetJob, personItems))
        {
            return EvolvableStatus.NotEnoughMaterial;
        }

        if (personCoin < targetJob.master.rarity_master.evolve_coin)
        {
            return EvolvableStatus.NotEnoughCoin;
        }

        return EvolvableStatus.Evolvable;
    }

    public List<int> GetParentJobIds(Peldaria.Job targetJob)
    {
        // The target's rarity is used as its layer number; First throws if no node in that layer
        // has the target's id.
        return this.GetNodes(targetJob.master.rarity).First(node => node.JobId == targetJob.master.id).ParentJobIds;
    }

    public List<int> GetCombineJobIds()
    {
        // Only jobs merged from several raw entries have more than one parent.
        return this.nodesByLayer
            .SelectMany(kvp => kvp.Value)
            .Where(node => node.ParentJobIds.Count > 1)
            .Select(node => node.JobId)
            .ToList();
    }

    private Dictionary<int, List<JobNode>> CreateNodeByLayer(IDictionary jobTreeDict)
    {
        var nodesByLayer = new Dictionary<int, List<JobNode>>();

        foreach (DictionaryEntry kvp in jobTreeDict)
        {
            var nodes = kvp.Value as List<object>;
            // A raw key of 0 becomes layer 1.
            var layer = System.Convert.ToInt32(kvp.Key) + 1;
            nodesByLayer.Add(layer, new List<JobNode>());

            foreach (var node in nodes)
            {
                var jobNode = new JobNode(node);

                // For example, entries [10, 30] and [20, 30] in one layer give a single node 30
                // with parents {10, 20}.
                if (nodesByLayer[layer].Any(n => n.JobId == jobNode.JobId))
                {
                    nodesByLayer[layer].First(n => n.JobId == jobNode.JobId).ParentJobIds.Add(jobNode.ParentJobIds.First());
                }
                else
                {
                    nodesByLayer[layer].Add(jobNode);
                }
            }
        }

        return nodesByLayer;
    }

    private bool ValidateMaterial(Peldaria.Job targetJob, List<Peldaria.PersonItem> personItems)
    {
        foreach (var necessaryItem in targetJob.master.evolve_material_dict)
        {
            var personItem = personItems.FirstOrDefault(item => item.item_m_id == necessaryItem.Master.id);
            // An item the person does not own counts as amount 0; an empty material list always
            // passes.
            var personItemAmount = personItem != null ? personItem.amount : 0;
            if (necessaryItem.amount > personItemAmount)
            {
                return false;
            }
        }
        return true;
    }
}
