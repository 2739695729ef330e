// Stands in for AgGateway ADAPT's logged data: documents, operations with their spatial records, sections and meters, representations, units, products and equipment.
using System;
using System.Collections.Generic;
using System.Linq;
using AgGateway.ADAPT.ApplicationDataModel.Common;
using AgGateway.ADAPT.ApplicationDataModel.Equipment;
using AgGateway.ADAPT.ApplicationDataModel.Representations;

namespace AgGateway.ADAPT.ApplicationDataModel.ADM
{
    public partial class ApplicationDataModel
    {
        public Documents.Documents Documents { get; set; } = new Documents.Documents();
    }

    public partial class Catalog
    {
        public List<Connector> Connectors { get; set; } = new List<Connector>();
        public List<DeviceElementConfiguration> DeviceElementConfigurations { get; set; } = new List<DeviceElementConfiguration>();
        public List<DeviceElement> DeviceElements { get; set; } = new List<DeviceElement>();
        public List<DeviceModel> DeviceModels { get; set; } = new List<DeviceModel>();
        public List<Products.Product> Products { get; set; } = new List<Products.Product>();
        public List<Products.Crop> Crops { get; set; } = new List<Products.Crop>();
    }
}

namespace AgGateway.ADAPT.ApplicationDataModel.Documents
{
    public class Documents
    {
        public List<LoggedData.LoggedData> LoggedData { get; set; } = new List<LoggedData.LoggedData>();
    }
}

namespace AgGateway.ADAPT.ApplicationDataModel.Common
{
    public enum UnitOfMeasureDimensionEnum { Length, Area, Volume, Mass, Time }

    public class UnitOfMeasure
    {
        public string Code { get; set; }
        public UnitOfMeasureDimensionEnum Dimension { get; set; }
        public bool IsReferenceForDimension { get; set; }
        public double Offset { get; set; }
        public double Scale { get; set; }
    }

    public class NumericValue
    {
        public double Value { get; set; }
        public UnitOfMeasure UnitOfMeasure { get; set; }
    }
}

namespace AgGateway.ADAPT.ApplicationDataModel.Representations
{
    public class Representation
    {
        public string Code { get; set; }
    }

    public class EnumerationMember
    {
        public string Value { get; set; }
        public int Code { get; set; }
    }

    public abstract class RepresentationValue { }

    public class NumericRepresentationValue : RepresentationValue
    {
        public Representation Representation { get; set; }
        public NumericValue Value { get; set; }
    }

    public class EnumeratedValue : RepresentationValue
    {
        public Representation Representation { get; set; }
        public EnumerationMember Value { get; set; }
    }
}

namespace AgGateway.ADAPT.Representation.RepresentationSystem
{
    public class EnumeratedRepresentation
    {
        public string Code { get; set; }
        public List<EnumerationMember> EnumerationMembers { get; set; } = new List<EnumerationMember>();
    }

    public class EnumerationMember
    {
        public string DomainId { get; set; }
        public string Name { get; set; }
    }
}

namespace AgGateway.ADAPT.Representation.RepresentationSystem.ExtensionMethods
{
    public static class RepresentationExtensions
    {
        /// <summary>The enumerations of the representation system that the cards carry: member code (DomainId) and its name.</summary>
        static readonly Dictionary<string, string[]> _members = new Dictionary<string, string[]>
        {
            ["dtRecordingStatus"] = new[] { "dtiRecordingStatusOn", "On", "dtiRecordingStatusOff", "Off" },
            ["dtTaskControllerStatus"] = new[] { "dtiTaskStatusOn", "On", "dtiTaskStatusOff", "Off" },
        };

        /// <summary>
        /// Only the two enumerations listed above are known. Any other code gives null, including
        /// the numeric and enumerated representations that ADAPT's representation system resolves.
        /// </summary>
        public static EnumeratedRepresentation ToInternalRepresentation(this ApplicationDataModel.Representations.Representation representation)
        {
            if (representation?.Code == null || !_members.TryGetValue(representation.Code, out string[] m)) return null;
            var r = new EnumeratedRepresentation { Code = representation.Code };
            for (int i = 0; i < m.Length; i += 2)
                r.EnumerationMembers.Add(new EnumerationMember { DomainId = m[i], Name = m[i + 1] });
            return r;
        }
    }
}

namespace AgGateway.ADAPT.Representation.UnitSystem
{
    public class UnitOfMeasure
    {
        public string Code { get; set; }
    }
}

namespace AgGateway.ADAPT.Representation.UnitSystem.ExtensionMethods
{
    public static class UnitExtensions
    {
        /// <summary>Length units in metres (the only dimension converted).</summary>
        static readonly Dictionary<string, double> _length = new Dictionary<string, double>
        { ["m"] = 1, ["cm"] = 0.01, ["mm"] = 0.001, ["km"] = 1000, ["in"] = 0.0254, ["ft"] = 0.3048, ["yd"] = 0.9144, ["mi"] = 1609.344 };

        public static UnitSystem.UnitOfMeasure ToInternalUom(this ApplicationDataModel.Common.UnitOfMeasure uom) => new UnitSystem.UnitOfMeasure { Code = uom.Code };

        /// <summary>
        /// This stub converts only between the length units in _length and returns the value
        /// unchanged when the codes match. Any other pair, such as a field area in "ha" to "m2",
        /// throws InvalidOperationException, whereas ADAPT's unit system converts areas, volumes,
        /// masses and other dimensions.
        /// </summary>
        public static double ConvertToUnit(this NumericValue value, UnitSystem.UnitOfMeasure to)
        {
            string from = value.UnitOfMeasure?.Code;
            if (from == to.Code) return value.Value;
            if (from == null || !_length.ContainsKey(from) || !_length.ContainsKey(to.Code))
                throw new InvalidOperationException("Cannot convert " + from + " to " + to.Code);
            return value.Value * _length[from] / _length[to.Code];
        }
    }
}

namespace AgGateway.ADAPT.ApplicationDataModel.Equipment
{
    public enum DeviceElementTypeEnum { Machine, Implement, Section, Unit, Bin, Function, Sensor }

    public class EquipmentConfigurationGroup
    {
        public List<EquipmentConfiguration> EquipmentConfigurations { get; set; } = new List<EquipmentConfiguration>();
    }

    public class EquipmentConfiguration
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public int Connector1Id { get; set; }
        public int? Connector2Id { get; set; }
    }

    public class Connector
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public int DeviceElementConfigurationId { get; set; }
    }

    public class DeviceModel
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public string Description { get; set; }
    }

    public class DeviceElement
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public string Description { get; set; }
        public string SerialNumber { get; set; }
        public int DeviceModelId { get; set; }
        public DeviceElementTypeEnum DeviceElementType { get; set; }
    }

    public class DeviceElementConfiguration
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public int DeviceElementId { get; set; }
    }

    public class MachineConfiguration : DeviceElementConfiguration
    {
        public NumericRepresentationValue GpsReceiverZOffset { get; set; }
    }

    public class ImplementConfiguration : DeviceElementConfiguration
    {
        public NumericRepresentationValue Width { get; set; }
        public NumericRepresentationValue PhysicalWidth { get; set; }
    }
}

namespace AgGateway.ADAPT.ApplicationDataModel.Products
{
    public enum ProductTypeEnum { Generic, Fertilizer, Chemical, Mix, Variety, Harvested }

    public class Product
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public string Description { get; set; }
        public ProductTypeEnum ProductType { get; set; }
    }

    public class ProductComponent
    {
        public int IngredientId { get; set; }
    }

    public class MixProduct : Product
    {
        public MixProduct() { ProductType = ProductTypeEnum.Mix; }
        public List<ProductComponent> ProductComponents { get; set; } = new List<ProductComponent>();
    }

    public class CropVarietyProduct : Product
    {
        public CropVarietyProduct() { ProductType = ProductTypeEnum.Variety; }
        public int CropId { get; set; }
    }

    public class Crop
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public string Name { get; set; }
    }
}

namespace AgGateway.ADAPT.ApplicationDataModel.LoggedData
{
    public enum OperationTypeEnum { Unknown, Fertilizing, SowingAndPlanting, CropProtection, Tillage, Harvesting, DataCollection, Transport }

    public class LoggedData
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public string Description { get; set; }
        public int? FieldId { get; set; }
        public EquipmentConfigurationGroup EquipmentConfigurationGroup { get; set; }
        public List<OperationData> OperationData { get; set; } = new List<OperationData>();

        /// <summary>Drops the records read from the card, so they are not held after use.</summary>
        public void ReleaseSpatialData()
        {
            foreach (OperationData o in OperationData) o.SpatialRecords = new List<SpatialRecord>();
        }
    }

    public class OperationData
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public OperationTypeEnum OperationType { get; set; }
        public List<int> ProductIds { get; set; } = new List<int>();
        public List<DeviceElementUse> DeviceElementUses { get; set; } = new List<DeviceElementUse>();
        public List<SpatialRecord> SpatialRecords { get; set; } = new List<SpatialRecord>();

        /// <summary>
        /// A plain method over the stored list. In ADAPT, GetSpatialRecords is a delegate property
        /// that the importing plugin assigns.
        /// </summary>
        public IEnumerable<SpatialRecord> GetSpatialRecords() => SpatialRecords;
    }

    /// <summary>One device element (implement, section) in use during the operation, at its depth below the machine, with its meters.</summary>
    public class DeviceElementUse
    {
        public int Depth { get; set; }
        public int DeviceConfigurationId { get; set; }
        public List<WorkingData> WorkingDatas { get; set; } = new List<WorkingData>();

        public IEnumerable<WorkingData> GetWorkingDatas() => WorkingDatas;
    }

    public class WorkingData
    {
        public CompoundIdentifier Id { get; } = new CompoundIdentifier();
        public Representations.Representation Representation { get; set; }
    }

    public class NumericWorkingData : WorkingData { }

    public class EnumeratedWorkingData : WorkingData { }

    public class SpatialRecord
    {
        public Shapes.Point Geometry { get; set; }
        public DateTime Timestamp { get; set; }
        public EnumeratedValue SignalType { get; set; }
        /// <summary>Meter values by the ReferenceId of their working data.</summary>
        public Dictionary<int, RepresentationValue> Values { get; set; } = new Dictionary<int, RepresentationValue>();

        public void SetMeterValue(WorkingData meter, RepresentationValue value) { Values[meter.Id.ReferenceId] = value; }

        public RepresentationValue GetMeterValue(WorkingData meter) => Values.TryGetValue(meter.Id.ReferenceId, out RepresentationValue v) ? v : null;
    }
}
