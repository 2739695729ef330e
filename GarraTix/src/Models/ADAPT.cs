using AgGateway.ADAPT.ApplicationDataModel.Common;
using AgGateway.ADAPT.ApplicationDataModel.Documents;
using AgGateway.ADAPT.ApplicationDataModel.Equipment;
using AgGateway.ADAPT.ApplicationDataModel.LoggedData;
using AgGateway.ADAPT.ApplicationDataModel.Logistics;
using AgGateway.ADAPT.ApplicationDataModel.Products;
#if GARRATIX_CARDS
using AgGateway.ADAPT.ApplicationDataModel.ReferenceLayers;
#endif
using AgGateway.ADAPT.ApplicationDataModel.Representations;
using AgGateway.ADAPT.Representation.RepresentationSystem;
using AgGateway.ADAPT.Representation.RepresentationSystem.ExtensionMethods;
using AgGateway.ADAPT.Representation.UnitSystem.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using AgGateway.ADAPT.Plugins;
using Teltano.FieldData;
using Teltano.GeoAPI;
#if GARRATIX_CARDS
using Attribute = AgGateway.ADAPT.ApplicationDataModel.LoggedData.Attribute;
#endif
using Point = AgGateway.ADAPT.ApplicationDataModel.Shapes.Point;
using Teltano.Utils;
using AgGateway.ADAPT.ApplicationDataModel.Shapes;
#if GARRATIX_CARDS
using AgGateway.ADAPT.ISOv4Plugin.OG53;
#endif

namespace GarraTix.Models
{
    internal partial class ADAPT
    {
        /// <summary>
        /// Reads one logged operation into a multi-line featureset. Returns true only when at least
        /// one point was counted as imported. Machine, implement and width come from the first
        /// log's first equipment configuration. Then points are collected from every operation data
        /// set, and finally only the group matching the operation's product is turned into
        /// features.
        /// </summary>
        private (bool, Featureset) ExtraiDadosOperacaoJD(OperacaoCampo operacao)
        {

            // Starts empty and is returned as is when the coordinate check below fails or no
            // points are grouped.
            Featureset ft = new Featureset(GeometryType.ST_MultiLineString)
            {
            };

            bool sucesso = false;
            // This is the target unit for every width conversion here. Only the code "m" is used,
            // through ToInternalUom. The scale and offset fields are not read by the conversions
            // below.
            UnitOfMeasure _impUnits = new UnitOfMeasure { Code = "m", Dimension = UnitOfMeasureDimensionEnum.Length, IsReferenceForDimension = false, Offset = 0, Scale = 0 };
            SpatialValue[] values = new SpatialValue[] { };
            int i = 0;
            // Stays 0 when no implement width is found. Every later step treats 0 as "unknown" and
            // only acts when the width is greater than zero.
            double imp_width = 0;

            string machine = "";
            string implement = "";
            // Stays null when the machine configuration has no GPS Z offset. Subtracting null from
            // a nullable elevation gives null, so those points then carry no elevation.
            double? antenna_z_offset = 0;

            //Verificar o OFFSET do GPS

            LoggedData logD = operacao.LOGS[0];
            // Only the first log of the operation is used for equipment. An empty LOGS list throws
            // here, before any point is read.
            EquipmentConfigurationGroup eqConfGrp = logD.EquipmentConfigurationGroup;

            if (eqConfGrp != null && eqConfGrp.EquipmentConfigurations?.Count > 0)
            {
                // Only the first configuration of the group is read. Connector1 is taken as the
                // machine side and Connector2 as the implement side.
                EquipmentConfiguration eqConf = logD.EquipmentConfigurationGroup.EquipmentConfigurations[0];

                //MAQUINA
                int connector01 = eqConf.Connector1Id;
                // Catalog lookups match by ReferenceId, and the first match wins. When nothing
                // matches, the name and offset keep their defaults.
                List<Connector> connector_machine = _dataModel.Catalog.Connectors.Where(x => x.Id.ReferenceId == connector01).ToList();

                if (connector_machine.Count > 0)
                {
                    List<DeviceElementConfiguration> element_configs = _dataModel.Catalog.DeviceElementConfigurations.Where(x => x.Id.ReferenceId == connector_machine[0].DeviceElementConfigurationId).ToList();
                    if (element_configs.Count > 0)
                    {

                        if (element_configs[0] is MachineConfiguration)
                        {

                            MachineConfiguration config = (MachineConfiguration)element_configs[0];
                            // The antenna height is only taken when the element is a machine
                            // configuration. Implement configurations have no GPS Z offset.
                            antenna_z_offset = config.GpsReceiverZOffset?.Value?.Value;

                        }


                        List<DeviceElement> dev_machines = _dataModel.Catalog.DeviceElements.Where(x => x.Id.ReferenceId == element_configs[0].DeviceElementId).ToList();
                        if (dev_machines.Count > 0)
                        {
                            DeviceElement equip = dev_machines[0];
                            // An element on the machine connector that is not of type Machine is
                            // taken as the implement name. The connector 2 lookup below overwrites
                            // that name when it finds an element.
                            if (equip.DeviceElementType == DeviceElementTypeEnum.Machine)
                            {
                                if (equip.Description != null)
                                {
                                    machine = equip.Description;
                                }
                                else if (equip.SerialNumber != null)
                                {
                                    machine = equip.SerialNumber;
                                }

                                // An empty name or the generic "autopropelido" label is replaced
                                // by the device model description, but only when that description
                                // is not empty.
                                if (string.IsNullOrEmpty(machine) || machine.ToLowerInvariant() == "autopropelido")
                                {
                                    List<DeviceModel> devMod = _dataModel.Catalog.DeviceModels.Where(x => x.Id.ReferenceId == equip.DeviceModelId).ToList();
                                    if (devMod.Count > 0)
                                    {
                                        DeviceModel mod = devMod[0];
                                        if (!string.IsNullOrEmpty(mod.Description))
                                            machine = mod.Description;
                                    }
                                }
                            }
                            else
                            {
                                if (equip.Description != null)
                                    implement = equip.Description;
                                else
                                    implement = equip.SerialNumber;

                            }
                        }

                    }
                }

                //IMPLEMENTO

                int connector02 = eqConf.Connector2Id.HasValue ? Convert.ToInt32(eqConf.Connector2Id) : 9999;
                // When Connector2Id is null, 9999 is looked up instead. If no connector matches,
                // width and implement stay as they are.
                List<Connector> connector_implement = _dataModel.Catalog.Connectors.Where(x => x.Id.ReferenceId == connector02).ToList();
                if (connector_implement.Count > 0)
                {

                    List<DeviceElementConfiguration> element_configs = _dataModel.Catalog.DeviceElementConfigurations
                        .Where(x => x.Id.ReferenceId == connector_implement[0].DeviceElementConfigurationId).ToList();

                    if (element_configs.Count > 0)
                    {

                        // A configuration on connector 2 that is not an ImplementConfiguration
                        // gives null here, so no width is taken from it.
                        ImplementConfiguration implementconfiguration = element_configs[0] as ImplementConfiguration;

                        if (implementconfiguration?.Width != null)
                        {
                            // A row width is not the working width. In that case the physical
                            // width is used, and if it is absent the width stays 0.
                            if (implementconfiguration.Width.Representation.Code != "vrRowWidth")
                                imp_width = implementconfiguration.Width.Value.ConvertToUnit(_impUnits.ToInternalUom());
                            else
                            {
                                if (implementconfiguration?.PhysicalWidth != null)
                                    imp_width = implementconfiguration.PhysicalWidth.Value.ConvertToUnit(_impUnits.ToInternalUom());
                            }
                        }



                        List<DeviceElement> dev_imps = _dataModel.Catalog.DeviceElements.Where(x => x.Id.ReferenceId == element_configs[0].DeviceElementId).ToList();
                        if (dev_imps.Count > 0)
                        {

                            DeviceElement equip = dev_imps[0];

                            if (equip.Description != null)
                                implement = equip.Description;
                            else
                                implement = equip.SerialNumber;

                            // The name falls back to the device model only when both the
                            // description and the serial number give nothing.
                            if (string.IsNullOrEmpty(implement))
                            {
                                List<DeviceModel> devMod = _dataModel.Catalog.DeviceModels.Where(x => x.Id.ReferenceId == equip.DeviceModelId).ToList();
                                if (devMod.Count > 0)
                                {
                                    DeviceModel mod = devMod[0];
                                    implement = mod.Description;
                                }
                            }

                        }

                    }

                }

            }


            // If no machine name was found, the catalog description is used as the machine label.
            if (string.IsNullOrEmpty(machine))
                machine = _dataModel.Catalog.Description;

            foreach (OperationData operationData in operacao.LOPDATAS)
            {

                //Verificar se contém SpatialRecords e validar o ESPG:
                foreach (SpatialRecord spatialRecord in operationData.GetSpatialRecords())
                {
                    if (spatialRecord != null)
                    {

                        // Geometry is assumed to be an ADAPT Point. Any other shape throws an
                        // invalid cast.
                        double latitude = ((Point)spatialRecord.Geometry).Y;
                        double longitude = ((Point)spatialRecord.Geometry).X;

                        // A zero latitude or longitude is treated as "no fix". Such a point is
                        // skipped, both here and in the main loop.
                        if (latitude == 0 || longitude == 0)
                        {
                            // ponto inválido, pula pro próximo
                            continue;
                        }

                        // Only the first valid point of each operation data set is checked. A
                        // failed check aborts the whole import with an empty featureset.
                        bool zoneChanged = false;
                        (zoneChanged, EPSG_OUT) = IMPORT.CS_CHECK(latitude, longitude, EPSG_OUT);

                        if (!zoneChanged)
                        {
                            return (false, ft);
                        }

                        ft.EPSG = EPSG_OUT;

                        // This loop exists only to find the EPSG. The spatial records are
                        // enumerated again below.
                        break;
                    }
                }

                //Vetores para montar os pontos e atributos de cada produto
                List<string> prodlist = new List<string>();
                List<SpatialValue> all_points = new List<SpatialValue>();
                List<SpatialValue> zero_points = new List<SpatialValue>();
                // The width from the implement configuration takes priority.
                // ProcessImplementSections overwrites imp_width, and the configured value is
                // restored whenever it is non-zero.
                double maxwidth = imp_width;
                Dictionary<DeviceElementUse, List<WorkingData>> metersbyBmSection;

                metersbyBmSection = GetMetersBySection(ProcessImplementSections(operationData, _catalog, out imp_width));
                if (imp_width != maxwidth && maxwidth > 0)
                    imp_width = maxwidth;

                //se possui produto cadastrado na operação joga o nome do produto
                if (operationData.ProductIds != null)
                {
                    foreach (int prod in operationData.ProductIds)
                    {
                        Product p = _catalog.Products.FirstOrDefault(x => x.Id.ReferenceId == prod);
                        if (p != null)
                        {
                            // A mix is named by its ingredients joined with " + ", for example "A
                            // + B". Ingredients with no description are left out.
                            if (p.ProductType == AgGateway.ADAPT.ApplicationDataModel.Products.ProductTypeEnum.Mix)
                            {
                                string prodname = string.Empty;
                                MixProduct mixp = (MixProduct)p;
                                foreach (ProductComponent item in mixp.ProductComponents)
                                {
                                    Product p_i = _catalog.Products.FirstOrDefault(x => x.Id.ReferenceId == item.IngredientId);
                                    // If an ingredient id is not in the catalog, p_i is null and
                                    // this throws.
                                    if (!string.IsNullOrEmpty(p_i.Description))
                                        prodname += p_i.Description + " + ";
                                }
                                if (prodname.EndsWith(" + "))
                                    prodname = prodname.Substring(0, prodname.Length - 3);

                                if (!prodlist.Contains(prodname))
                                    prodlist.Add(prodname);
                            }
                            else if (p.ProductType == AgGateway.ADAPT.ApplicationDataModel.Products.ProductTypeEnum.Variety)
                            {
                                CropVarietyProduct variedade = (CropVarietyProduct)p;
                                Crop cultura = _catalog.Crops.FirstOrDefault(x => x.Id.ReferenceId == variedade.CropId);
                                // A variety is listed under its crop name, not the variety name.
                                if (!prodlist.Contains(cultura.Name))
                                    prodlist.Add(cultura.Name);
                            }
                            else
                            {
                                if (!prodlist.Contains(p.Description))
                                    prodlist.Add(p.Description);
                            }
                        }
                    }

                }


                // A point that throws is counted as invalid and reading goes on with the next
                // one. A failure of the records' reader itself ends this operation data set;
                // points already collected are kept, and one invalid point is counted.
                try
                {
                    foreach (SpatialRecord spatialRecord in operationData.GetSpatialRecords())
                    {

                        try
                        {
                        bool isLayercontrolOn = false;

                        //skip point to calc%
                        i++;
                        // Sampling: i runs across all operation data sets. A point is kept only
                        // when i % _fator equals 1. For example, with _fator 4 the points at i =
                        // 1, 5, 9 are kept. When _fator is 1, i % 1 is always 0, so every point is
                        // dropped.
                        if (_percent != 100)
                        {
                            double q2 = i % _fator;
                            if (q2 == 0 || q2 > 1)
                            {
                                continue;
                            }
                        }


                        // The counter is raised before validation and undone below for points with
                        // a zero coordinate or recording off.
                        _qtPontosImportados++;

                        List<MeterValue> meter_atts = new List<MeterValue>();
                        List<string> worklist = new List<string>();

                        double latitude = ((Point)spatialRecord.Geometry).Y;
                        double longitude = ((Point)spatialRecord.Geometry).X;

                        if (latitude == 0 || longitude == 0)
                        {
                            _qtPontosImportados--;
                            // ponto inválido, pula pro próximo
                            continue;
                        }
                        double? z = ((Point)spatialRecord.Geometry).Z;

                        // For data collection and transport, the elevation is reduced by the
                        // antenna height so that it refers to the ground.
                        if (operationData.OperationType == OperationTypeEnum.DataCollection || operationData.OperationType == OperationTypeEnum.Transport)
                        {
                            z -= antenna_z_offset;
                        }

                        DateTime timestamp = spatialRecord.Timestamp.ToLocalTime();
                        string signal = spatialRecord.SignalType != null ? spatialRecord.SignalType.Value.Value : "";
                        // Only the text after the first 13 characters of the signal code is kept.
                        // Shorter codes are kept whole.
                        if (signal.Length > 13)
                            signal = signal.Substring(13);

                        // When attributes are off, each point carries the operation's product and
                        // an empty attribute list.
                        if (ckbAtts)
                        {
                            MeterValue meter = meter_atts.Find(x => x.key == IMPORT.MACHINE_ATT);
                            if (meter == null)
                            {
                                meter = new MeterValue { key = IMPORT.MACHINE_ATT, value = machine };
                                meter_atts.Add(meter);
                            }

                            MeterValue meter2 = meter_atts.Find(x => x.key == IMPORT.SIGNAL_ATT);
                            if (meter2 == null)
                            {
                                meter2 = new MeterValue { key = IMPORT.SIGNAL_ATT, value = signal };
                                meter_atts.Add(meter2);
                            }

                            MeterValue meter4 = meter_atts.Find(x => x.key == "Latitude");
                            if (meter4 == null)
                            {
                                meter4 = new MeterValue { key = "Latitude", value = latitude.ToString(_invariantCulture) };
                                meter_atts.Add(meter4);
                            }

                            MeterValue meter5 = meter_atts.Find(x => x.key == "Longitude");
                            if (meter5 == null)
                            {
                                meter5 = new MeterValue { key = "Longitude", value = longitude.ToString(_invariantCulture) };
                                meter_atts.Add(meter5);
                            }

                            MeterValue meter6 = meter_atts.Find(x => x.key == IMPORT.ELEVATION_ATT);
                            if (meter6 == null)
                            {
                                // When the elevation is null, the attribute value is left empty.
                                meter6 = new MeterValue { key = IMPORT.ELEVATION_ATT, value = z.HasValue ? z.Value.ToString(_invariantCulture) : "" };
                                meter_atts.Add(meter6);
                            }
                            

                            foreach (DeviceElementUse sec in metersbyBmSection.Keys)
                            {
                                foreach (WorkingData data in metersbyBmSection[sec])
                                {
                                    RepresentationValue RepValue = spatialRecord.GetMeterValue(data);
                                    if (RepValue == null)
                                    {
                                        continue;
                                    }

                                    //Data values
                                    var objMeterValue = new MeterValue();
                                    objMeterValue.key = data.Representation.Code;
                                    // Collection and transport operations keep only the
                                    // recording-status meters. Every other meter is skipped.
                                    if (operationData.OperationType == OperationTypeEnum.DataCollection || operationData.OperationType == OperationTypeEnum.Transport)
                                        if (objMeterValue.key != "dtRecordingStatus" && objMeterValue.key != "dtTaskControllerStatus")
                                            continue;

                                    if (data is EnumeratedWorkingData)
                                    {
                                        EnumeratedValue RepValue_2 = RepValue as EnumeratedValue;
                                        objMeterValue.value = RepValue_2 != null ? RepValue_2.Value.Value.ToString(_invariantCulture) : "";
                                        objMeterValue.unit = RepValue_2 != null ? RepValue_2.Value.Code.ToString(_invariantCulture) : "";

                                        // RepValue_2 is not null-checked here, unlike in the two
                                        // lines above. A non-enumerated value on enumerated data
                                        // throws.
                                        EnumeratedRepresentation rep = RepValue_2.Representation.ToInternalRepresentation();
                                        string conversion = rep?.EnumerationMembers.FirstOrDefault(x => x.DomainId == objMeterValue.value)?.Name;
                                        if (conversion == null)
                                        {
                                            conversion = "";
                                        }
                                        string conversion2 = conversion;
                                        if (!string.IsNullOrEmpty(conversion2))
                                            objMeterValue.value = conversion2;

                                        //ajuste de código de status para sistema JD
                                        if (objMeterValue.key == "dtTaskControllerStatus")
                                        {
                                            objMeterValue.key = "dtRecordingStatus";
                                            if (objMeterValue.value == "dtiTaskStatusOff")
                                            {
                                                objMeterValue.value = "Off";
                                                objMeterValue.unit = "5004";
                                            }
                                            else
                                            {
                                                objMeterValue.value = "On";
                                                objMeterValue.unit = "5003";
                                            }
                                        }

                                    }
                                    else
                                    {
                                        NumericRepresentationValue RepValue_2 = RepValue as NumericRepresentationValue;
                                        objMeterValue.value = RepValue_2 != null ? RepValue_2.Value?.Value.ToString(_invariantCulture) : "";
                                        objMeterValue.unit = RepValue_2 != null ? RepValue_2.Value?.UnitOfMeasure.Code?.ToString(_invariantCulture) : "";
                                        // Rate, yield and speed meters are converted to metric
                                        // units. The Actual variants and the Target/SetPoint
                                        // variants are each merged under one shared attribute key.
                                        if (objMeterValue.key == "vrAppRateMassActual" || objMeterValue.key == "vrAppRateMassTarget" ||
                                            objMeterValue.key == "vrAppRateVolumeActual" || objMeterValue.key == "vrAppRateVolumeTarget" || objMeterValue.key == "vrAppRateVolumeSetPoint" ||
                                            objMeterValue.key == "vrSeedRateMassActual" || objMeterValue.key == "vrSeedRateMassTarget" ||
                                            objMeterValue.key == "vrSeedRateSeedsActual" || objMeterValue.key == "vrSeedRateSeedsTarget" || objMeterValue.key == "vrSeedRateSeedsSetPoint" ||
                                            objMeterValue.key == "vrAreaProductivity" || objMeterValue.key == "vrMassProductivity" || objMeterValue.key == "vrYieldWetMassFlow" ||
                                            objMeterValue.key == "vrYieldMassPerArea" || objMeterValue.key == "vrYieldWetMassPerArea" || objMeterValue.key == "vrYieldWetMass" ||
                                            objMeterValue.key == "vrYieldRawMassCanePerArea" || objMeterValue.key == "vrYieldRawMassCane" || objMeterValue.key == "vrWheelSpeed" ||
                                            objMeterValue.key == "vrVehicleSpeed" || objMeterValue.key == "vrGPSSpeed")
                                        {
                                            //agrupa os ActualRate
                                            if (objMeterValue.key == "vrAppRateMassActual" || objMeterValue.key == "vrAppRateVolumeActual" || objMeterValue.key == "vrSeedRateMassActual" || objMeterValue.key == "vrSeedRateSeedsActual")
                                                objMeterValue.key = IMPORT.RATEACTUAL_ATT;
                                            else if (objMeterValue.key == "vrAppRateMassTarget" || objMeterValue.key == "vrAppRateVolumeTarget" || objMeterValue.key == "vrAppRateVolumeSetPoint" ||
                                            objMeterValue.key == "vrSeedRateMassTarget" || objMeterValue.key == "vrSeedRateSeedsTarget" || objMeterValue.key == "vrSeedRateSeedsSetPoint")
                                                objMeterValue.key = IMPORT.RATETARGET_ATT;


                                            //conversões basicas
                                            string atualv = TeltanoMath.UnitNameFromAdapt(RepValue_2.Value?.UnitOfMeasure?.Code);

                                            string novov = atualv;
                                            // The unit maps to its metric counterpart by name, for
                                            // example "lb/ac" to "kg/ha" and "mi/h" to "km/h".
                                            // Unlisted units keep their own name, so ConvertUnit
                                            // gets the same unit on both sides.
                                            if (atualv == "mm3/m2" || atualv == "cm3/m2" || atualv == "l/m2" || atualv == "ml/ha") novov = "l/ha";
                                            else if (atualv == "mm3" || atualv == "cm3" || atualv == "m3") novov = "l";
                                            else if (atualv == "mg/m2" || atualv == "g/m2" || atualv == "g/ha" || atualv == "mg/ha" || atualv == "lb/ac" || atualv == "lb/ha") novov = "kg/ha";
                                            else if (atualv == "mg" || atualv == "g" || atualv == "lb") novov = "kg";
                                            else if (atualv == "lb/hr") novov = "kg/hr";
                                            else if (atualv == "mg/s" || atualv == "mg/sec" || atualv == "g/s" || atualv == "g/sec" || atualv == "lb/s" || atualv == "lb/sec") novov = "kg/s";
                                            else if (atualv == "ac/h" || atualv == "ac/hr") novov = "ha/hr";
                                            else if (atualv == "seeds/ac") novov = "seeds/ha";
                                            else if (atualv == "ac") novov = "ha";
                                            else if (atualv == "m/s" || atualv == "m/sec" || atualv == "meters per second" || atualv == "mi/h" || atualv == "mi/hr") novov = "km/h";


                                            //conversões de atualvalue

                                            if (objMeterValue.value != "0")
                                            {
                                                string value = TeltanoMath.ConvertUnit(objMeterValue.value, atualv, novov);
                                                objMeterValue.value = value;
                                                objMeterValue.unit = novov;
                                                if (operationData.OperationType == OperationTypeEnum.Fertilizing || operationData.OperationType == OperationTypeEnum.CropProtection)
                                                    isLayercontrolOn = false;
                                            }
                                            else
                                            {
                                                objMeterValue.unit = novov;
                                            }

                                        }
                                        else if (objMeterValue.key == "0046" || objMeterValue.key == "vrWorkingWidthActual")
                                        {
                                            // The live working width only ever raises imp_width.
                                            // That larger value is then reported for this point
                                            // and carried on to later points and to _impWidth.
                                            double width = RepValue_2.Value.ConvertToUnit(_impUnits.ToInternalUom());

                                            objMeterValue.unit = "m";
                                            if (imp_width < width) imp_width = width;
                                            if (imp_width > 0)
                                            {
                                                objMeterValue.value = imp_width.ToString(_invariantCulture);
                                            }
                                        }
                                        else
                                            objMeterValue.unit = TeltanoMath.UnitNameFromAdapt(objMeterValue.unit);
                                    }

                                    //Controle para não duplicar atributos
                                    int ix = meter_atts.FindIndex(x => x.key == objMeterValue.key);

                                    if (ix == -1)
                                    {
                                        meter_atts.Add(objMeterValue);
                                        worklist.Add(objMeterValue.key);
                                    }
                                    else
                                    {
                                        MeterValue x = meter_atts[ix];
                                        if (objMeterValue.unit == "5003" & x.unit == "5004")
                                        { meter_atts[ix] = objMeterValue; }
                                    }

                                }
                            }

                            // The implement width is added as vrWidth only when no meter of that
                            // key came from the record.
                            if (imp_width > 0)
                            {
                                //Atualiza, pois na JD o whidth não reflete a real atualização por tarefa, ele assume o que foi carregado na classe operator no logon.
                                MeterValue largura = meter_atts.Find(x => x.key == "vrWidth");
                                if (largura == null)
                                {
                                    largura = new MeterValue { key = "vrWidth", value = imp_width.ToString(_invariantCulture), unit = "m" };
                                    meter_atts.Add(largura);
                                }
                            }

                            //JD Ajuste
                            MeterValue record = meter_atts.Find(x => x.key == "dtRecordingStatus");
                            // When a point has no recording status, it is taken to be recording
                            // ("5003"), so it is not set aside.
                            if (record == null)
                            {
                                record = new MeterValue();
                                record.key = "dtRecordingStatus";
                                record.unit = "5003";
                                meter_atts.Add(record);
                            }

                            string prods = "";
                            // Only the first product in the list labels the points. Further
                            // products of the operation are ignored.
                            if (prodlist.Count > 0)
                                prods = prodlist[0];

                            bool recstat = false;
                            // When WORKSTATUS is false, points with recording off are moved out of
                            // the count and the main list. With WORKSTATUS true, they are kept
                            // like any other point.
                            if (!WORKSTATUS)
                            {
                                MeterValue Statusx = meter_atts.Find(x => x.key == "dtRecordingStatus");
                                if (Statusx != null)
                                    if (Statusx.unit == "5004")
                                    {
                                        _qtPontosImportados--;
                                        this._qtPontosIgnorados += 1;
                                        recstat = true;
                                    }
                            }

                            SpatialValue valx = new SpatialValue()
                            {
                                productId = prods,
                                latitude = latitude,
                                longitude = longitude,
                                elevation = z,
                                atts = meter_atts,
                                timeStamp = timestamp
                            };
                            // Off points go to zero_points. They are used only if this operation
                            // data set has no recording points at all.
                            if (!recstat)
                            {
                                lock (all_points)
                                {
                                    all_points.Add(valx);
                                }
                            }
                            else
                            {
                                lock (zero_points)
                                {
                                    zero_points.Add(valx);
                                }
                            }
                        }
                        else
                        {
                            SpatialValue val = new SpatialValue()
                            {
                                productId = operacao.PRODUTO,
                                latitude = latitude,
                                longitude = longitude,
                                elevation = z,
                                atts = meter_atts,
                                timeStamp = timestamp
                            };
                            lock (all_points)
                            {
                                all_points.Add(val);
                            }
                        }
                        }
                        catch (Exception)
                        {
                            _qtPtsInvalidos++;
                        }

                    }
                }
                catch (Exception)
                {
                    _qtPtsInvalidos++;

                }

                //formas as features
                List<SpatialValue> good = new List<SpatialValue>();
                if (all_points.Count > 0)
                    good = all_points;
                else
                {
                    good = zero_points;
                    // When only off points exist, they are used and counted again as imported.
                    // They still stay in the ignored count.
                    _qtPontosImportados += zero_points.Count;
                }

                // Points from each operation data set are appended, so all sets are grouped
                // together below.
                values = values.Concat(good).ToArray();

            }


            logD.ReleaseSpatialData();

            _impWidth = imp_width;

            IOrderedEnumerable<SpatialValue> ordered = from obj in values orderby obj.productId select obj;
            IGrouping<string, SpatialValue>[] results = ordered.GroupBy((SpatialValue x) => x.productId).ToArray();
            if (results.Length != 0)
            {
                // The attribute path labels points with the first catalog product instead of
                // operacao.PRODUTO, so when no group has the operation's product the first group is taken.
                IGrouping<string, SpatialValue> values_ = results.FirstOrDefault(x => x.Key == operacao.PRODUTO) ?? results[0];
                ft = ToFeatureset(values_.ToList(), CLIENTE, FAZENDA, TALHAO, operacao.NOME_OPERACAO, EPSG_OUT);
            }



            // Success depends only on the import counter, not on whether the featureset got any
            // features.
            if (_qtPontosImportados > 0)
            {
                sucesso = true;
            }

            return (sucesso, ft);

        }
    }

}
